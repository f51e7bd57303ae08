/*
 * Holds a ScriptableObject grid of allow flags, with one bool array per TheMatrix.
 */
using UnityEngine;

[System.Serializable]
public class TheMatrix {
    public bool[] bIsThisOK;
}//end class

public class MapLayoutDB : ScriptableObject {

    public TheMatrix[] GridSpotAllow;

    public MapLayoutDB()
    {

    }
}
