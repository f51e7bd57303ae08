/*
 * Groups a TileTypes value with three GameObject references, all held by value.
 */
using UnityEngine;

public struct Grid
{
    public GameObject alertGameObject;
    public TileTypes theTileData;
    public GameObject theGameObject;
    public GameObject theChildGO;
}
