/*
 * On start merges every child's mesh into this object's mesh as a single submesh, then hides the
 * children.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshCombine : MonoBehaviour
{ 
	// Use this for initialization
	void Start ()
	{
		CombineInstance[] combine = new CombineInstance[transform.childCount];
		for (int ix = 0; ix < transform.childCount; ix++) {
			Mesh theMesh = transform.GetChild (ix).GetComponent<MeshFilter> ().mesh;
			combine [ix].mesh = theMesh;
			// Child local space to world to this object's local space, so vertices keep their
			// positions on screen.
			combine [ix].transform = transform.worldToLocalMatrix * transform.GetChild (ix).localToWorldMatrix;
			// This is the important part.

			transform.GetChild (ix).gameObject.active = false;
		}
		transform.GetComponent<MeshFilter> ().mesh = new Mesh ();	
		transform.GetComponent<MeshFilter> ().mesh.CombineMeshes (combine, true);
		transform.GetComponent<MeshFilter> ().mesh.Optimize ();
		transform.gameObject.active = true;
		
		// A Starfield gets render queue 1 so it draws before the default queues.
		if (name == "Starfield") {
			renderer.material.renderQueue = 1;
		}
		
	}	
}
