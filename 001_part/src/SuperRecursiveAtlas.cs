using UnityEngine;

/// <summary>
/// Marks MasterGui for packing the icon atlas at run time. RunTimeAtlas only tests whether it is
/// there; without it the prebuilt atlas is used.
/// </summary>
public class SuperRecursiveAtlas : MonoBehaviour
{
}
