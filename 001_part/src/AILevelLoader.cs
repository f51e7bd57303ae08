/// <summary>
/// Names of the conquest battles that unlock a mercenary; each value is the conquest index.
/// </summary>
public class AILevelLoader
{
	public enum eConquestLevelNames
	{
		eConquest_8_CsaPirates = 8,
		eConquest_26_ghost_ship = 26,
	}
}
