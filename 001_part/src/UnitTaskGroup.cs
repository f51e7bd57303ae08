/*
 * Groups a list of entities into one UnitTaskGroup per distinct eEntity, in order of first
 * appearance, counting repeats; [A, B, A] gives A with count 2, then B with count 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitTaskGroup
{
	public eEntity eEntity;
	public int nEnlisted;
	public int nCount;
	public string sPic;	
	
	public static void GroupEntities (List<eEntity> inEntityList, ref List<UnitTaskGroup> outSortedGroups)
	{
		// The output list is cleared first, so its earlier contents are discarded.
		outSortedGroups.Clear ();
		
		for (int i = 0; i < inEntityList.Count; i++) {
			int categoryIndex = -1;
			for (int j = 0; j < outSortedGroups.Count; j++) {
				if (outSortedGroups [j].eEntity == inEntityList [i]) {
					categoryIndex = j;
					break;
				}
			}
			
			if (categoryIndex >= 0) {
				outSortedGroups [categoryIndex].nCount++;
				continue;
			} else {
				UnitTaskGroup taskGroup = new UnitTaskGroup ();
				taskGroup.eEntity = inEntityList [i];
				taskGroup.nCount = 1;
				taskGroup.nEnlisted = 0;
				outSortedGroups.Add (taskGroup);
			}
		}
	}
}
