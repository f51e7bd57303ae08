/// <summary>
/// Eight combat booster kinds, where Max and MAX_VALUES both equal 8, the count.
/// </summary>
public enum eCombatBooster
{
	Heal,
	Repair,
	Reinforce,
	Courage,
	Skyfire,
	Haste,
	Ghost,
	Critical,

	Max,
	MAX_VALUES = Max,
}
