/*
 * Pairs an entity kind and a UnitBaseClass reference with an action. A default instance has
 * currentAction Idle, since Idle is 0.
 */
using UnityEngine;

public struct UnitInfo
{	
	public eEntity eTheEntity;
	public UnitBaseClass theClass;
	public eAction currentAction;
}
