using UnityEngine;


//Stores paths to Resources here for faster loading
public class ResPathDB : ScriptableObject {

    /// <summary>
    /// Lookup table for Resources paths kept as an asset.
    /// </summary>
    public string[] Paths;

	public ResPathDB()
    {

    }

}
