/// <summary>
/// Seven background kinds valued 0 to 6, with Random at value 7.
/// </summary>
public enum eBackground
{
    Cliff,
    Cave,
	Desert,
	Forest,
	Hills,
	Lake,
	Mountain,

    Random,
}
