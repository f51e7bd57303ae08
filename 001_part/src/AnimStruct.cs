/*
 * Bundles an atlas number with x and y integer coordinates.
 */
using UnityEngine;

public struct AnimStruct
{
    public int atlasNum;
    public int x;
    public int y;
}
