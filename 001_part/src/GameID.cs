/// <summary>
/// Stores the three values exactly as passed, with no checks or conversion.
/// </summary>
public class GameID
{
	//Just a class to hold the GameID, CityName and Seconds old
	//of a a saved game
	public int nGameID;
	public string sCityName;
	public int nSecondsOld;

	/* Basic Constructor for Game ID */
	public GameID(int inID, string inName, int inSecondsOld)
	{
		nGameID = inID;
		sCityName = inName;
		nSecondsOld = inSecondsOld;
	}
}
