/// <summary>
/// Shared game values; the orientation is the last argument of OpenFeintPlugin.
/// </summary>
public class GameUtility
{
	public enum eOrientation
	{
		eLandscape = 1,
	}
}
