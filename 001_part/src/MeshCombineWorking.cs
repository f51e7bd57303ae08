using UnityEngine;

/// <summary>
/// Merges every enabled child mesh under a parent into one mesh on the parent, then hides the
/// source renderers.
/// </summary>
public class MeshCombineWorking  {




    public void combineMeshes(GameObject parent) {

        //see if we have a mesh filter already attached to parent game object (no no)
        MeshFilter thisFilter = null;

        // The parent needs its own filter and renderer to display the result, so they are added
        // when absent.
        thisFilter = parent.GetComponent<MeshFilter>();

        if (thisFilter == null) {

            thisFilter = parent.AddComponent<MeshFilter>();

        }//end if we didn't have a mesh filter

        //next see if we have a grand daddy mesh renderer
        MeshRenderer thisRend = null;

        thisRend = parent.GetComponent<MeshRenderer>();

        if (thisRend == null) {

            thisRend = parent.AddComponent<MeshRenderer>();

        }


        //now fetch all chidlren 
        MeshFilter[] filters = parent.GetComponentsInChildren<MeshFilter>();

        // Sized for every filter found; the entries the skipped filters leave unused are cut off
        // before the combine.
        CombineInstance[] combine = new CombineInstance[filters.Length];

        int i = 0;
        int rememberSubmesh = -1;

        //loop thru all of children and build up combine instance
        for (int j = 0; j < filters.Length; j++) {

            // Filters with no mesh or a disabled renderer are left out of the merge.
            if (filters[j].sharedMesh == null) {
                continue;
            }

            if (!filters[j].renderer.enabled) {
                continue;
            }//end if render is not enabled

            // This is recorded before the parent check, so the parent's own filter can become the
            // material source.
            if (rememberSubmesh == -1) {
                rememberSubmesh = j;
            }//end if we haven't stored this yet

            //don't let the mesh filter of the parent mess us up
            if (filters[j].Equals(thisFilter)) {
                continue;
            }//end if the current mesh filter is the same as the parent

            //transfer mesh and move to parent's space
            combine[i].mesh = filters[j].sharedMesh;
            // The parent draws the result under its own transform, so each piece goes from world
            // space into the parent's space.
            combine[i++].transform = parent.transform.worldToLocalMatrix * filters[j].transform.localToWorldMatrix;

            //turn of rendering of this renderer
            filters[j].renderer.enabled = false;

        }//end for each filter


        //assign the mesh now
        System.Array.Resize(ref combine, i);
        thisFilter.mesh.CombineMeshes(combine);

        //most Qubicle models have several materials - hence several submeshes - for our final result, we can 
       // obliterate it all down to one submesh
        Debug.Log(rememberSubmesh);
        // All sources share one material, taken from the first usable filter. If no filter
        // qualified, rememberSubmesh is still -1 and the material is left as it was.
        if (rememberSubmesh != -1)
            thisRend.material = filters[rememberSubmesh].renderer.material;

    }//end combine meshes 
   


}//END CLASS
