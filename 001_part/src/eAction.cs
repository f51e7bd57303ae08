/// <summary>
/// Unit action states, where MAX equals 3, the number of actions before it.
/// </summary>
public enum eAction
{
	Idle,
	Moving,
	Dying,
	
	MAX,	
}
