using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class AccountManager : MonoBehaviour {

    /// <summary>
    /// Returns the SHA-1 of the ASCII bytes of inPassword as 40 lowercase hex characters; non-ASCII
    /// characters are encoded as '?' before hashing.
    /// </summary>
    public static string ShaItUp(string inPassword)
    {        
        //this is one of many ways to do SHA1
        ASCIIEncoding enc = new ASCIIEncoding();
        byte[] AuthentificationKey = enc.GetBytes(inPassword);
        SHA1Managed sha1 = new SHA1Managed();
        
        //Let's get us some HAXADECIMAL
        string hex = "";
        AuthentificationKey = sha1.ComputeHash(AuthentificationKey);
        foreach (byte b in AuthentificationKey)
        {
            // x2 pads each byte to two lowercase digits, so 0x0A becomes "0a".
            hex += string.Format("{0:x2}",b);
        }
        
        return hex;
        
    }
}
