/// <summary>
/// Plain data record pairing an action ID with an eVerb and eEntity.
/// </summary>
public class ActionNode
{
	public int nActionID;
	public eVerb eActionVerb;
	public eEntity eActionEntity;
}
