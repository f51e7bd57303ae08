using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))] [RequireComponent(typeof(MeshRenderer))]
public class Meshcombiner : MonoBehaviour
{
	public GameObject[] pObjects2Combine;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.C)) {
			CombineMeshes ();
		}
	}
	
	/// <summary>
	/// Merges the listed objects into this object's mesh, keeping one submesh per source submesh so
	/// each keeps its own material.
	/// </summary>
	private void CombineMeshes ()
	{
		if (pObjects2Combine.Length > 0) {
			// First get the combinse, tranforms , and filters.

			MeshFilter[] pMeshFilters2Combine = new MeshFilter[pObjects2Combine.Length];
			MeshRenderer[] pMeshRenders = new MeshRenderer[pObjects2Combine.Length];
			
			for (int i = 0; i < pObjects2Combine.Length; ++i) {
				pMeshFilters2Combine [i] = pObjects2Combine [i].GetComponent<MeshFilter> ();
				pMeshRenders [i] = pObjects2Combine [i].GetComponent<MeshRenderer> ();
			}
			

			
			// Create the lists to hold all the info.
			List<CombineInstance> theCombineList = new List<CombineInstance> ();
			List<Material> theMaterialList = new List<Material> ();
			for (int i = 0; i < pMeshFilters2Combine.Length; ++i) {
				// One entry per submesh, to match the one material per submesh added below.
				for (int s = 0; s < pMeshFilters2Combine [i].sharedMesh.subMeshCount; ++s) {
					CombineInstance ci = new CombineInstance ();
					ci.mesh = pMeshFilters2Combine [i].sharedMesh;
					ci.subMeshIndex = s;
					ci.transform = transform.worldToLocalMatrix * pMeshFilters2Combine [i].transform.localToWorldMatrix;
					theCombineList.Add (ci);
				}
				
				// Get the materials
				theMaterialList.AddRange (pMeshRenders [i].materials);
				
				// Disable the object GameObjecs, The mesh filter, and the mesh renders are all on separate objects, not parenting so we will just deactivastee the whole gameobject
				pMeshFilters2Combine [i].gameObject.active = false;				
			} 
			
			// now set the parent objects mesh that the obects get combined into
			transform.GetComponent<MeshFilter> ().sharedMesh = new Mesh ();
			// Passing false for mergeSubMeshes keeps submeshes separate; their order must match
			// theMaterialList, which assumes one material per submesh on every renderer.
			transform.GetComponent<MeshFilter> ().sharedMesh.CombineMeshes (theCombineList.ToArray (), false, true);
			
			transform.GetComponent<MeshRenderer> ().materials = theMaterialList.ToArray ();
			transform.gameObject.active = true;
		}
	}
}
