using UnityEngine;

/// <summary>
/// A holder class to make it easier to access materials
/// </summary>

public class MaterialHolder : MonoBehaviour
{
    /// <summary>
    /// Public so Unity serializes it and shows it in the Inspector.
    /// </summary>
    public Material[] TheHugeArray;
    
}
