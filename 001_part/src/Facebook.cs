/*
 * Minimal Graph API client: one lazily created instance holds an access token and the user profile
 * fetched at construction, and the static Post and User helpers go through it. Every request
 * appends the token to its options, builds a query string, sends a synchronous web request and
 * decodes the JSON response into a Hashtable. A WebException is logged and turns into a null
 * result, while other errors propagate.
 */
using System;
using System.Collections;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Net.Security;

public class Facebook {
	private static Facebook _Api;
	public static string sGraphURL = "https://graph.facebook.com/";
	
	public readonly FacebookUser user;
	private readonly string accessToken;
	
	public Facebook(string _accessToken) {
		// Sets a process-wide callback, so it affects every later HTTPS request made through
		// ServicePointManager, not only Graph calls.
		System.Net.ServicePointManager.ServerCertificateValidationCallback = 
                       new RemoteCertificateValidationCallback(Validator);
		accessToken = _accessToken;
		// Blocks on a network call; the user is built from the "me" response.
		Hashtable userData = Graph("me");
		user = new FacebookUser(userData);
	}
	
	public static Hashtable Post(Hashtable options) {
		var path = "me/feed";
		var method = "POST";
		
		// Posts the given options to the user's feed; the options table also gains access_token.
		return Api.Graph(path, method, options);
	}
	
	public static FacebookUser User {
		get {
			return Api.user;
		}
	}
	
	public static Facebook Api {
		get {
			if (_Api == null) {
				string accessToken = "YOUR_FACEBOOK_ACCESS_TOKEN";

				_Api = new Facebook(accessToken);
			}
			return _Api;
		}
	}
	
	public Hashtable Graph(string path) {
		return Graph(path, "GET");
	}
	
	public Hashtable Graph(string path, string method) {
		return Graph(path, method, new Hashtable());
	}
	
	public Hashtable Graph(string path, string method, Hashtable options) {
		// Mutates the caller's Hashtable, so the token stays in it after the call.
		options["access_token"] = accessToken;
		
		var qs = QueryString(options);
		var url = new System.Uri(sGraphURL + path + "?" + qs);
		
		var request = (HttpWebRequest)WebRequest.Create(url);
		request.Method = method;
		
		try
		{
			var response = (HttpWebResponse)request.GetResponse();
			var data = GetResponseData(response);
			
			// Throws InvalidCastException rather than returning null if the decoded JSON is not an
			// object.
			return (Hashtable)MiniJSON.JsonDecode(data);
			
		} catch (WebException) {
			UnityEngine.Debug.LogWarning("Warning - Somethign Happened");
			return null;
		}
		
	}
	
	private string GetResponseData(WebResponse response) {
		StreamReader sr = new StreamReader(response.GetResponseStream());
		return sr.ReadToEnd();
	}
	
	private string QueryString(Hashtable options) {
		string result = string.Empty;
		foreach (DictionaryEntry kvp in options) {
			// Both key and value are percent-escaped, and every pair ends in "&", so {a:1} plus
			// the token yields "a=1&access_token=...&". Pair order follows Hashtable enumeration,
			// which is unspecified.
			result += Uri.EscapeDataString(Convert.ToString(kvp.Key)) + "=" + Uri.EscapeDataString(Convert.ToString(kvp.Value)) + "&";
		}
		return result;
	}
	
	public static bool Validator(object sender, X509Certificate certificate, X509Chain chain, 
    SslPolicyErrors sslPolicyErrors)
	{
   	   // Accepts a certificate only when the SSL check reported no errors.
   	   return sslPolicyErrors == SslPolicyErrors.None;
	}
}
