/// <summary>
/// Four quest categories, valued 0 to 3 in the order they are declared.
/// </summary>
public enum QuestCategory
{
	Skirmish,
	Explore,
	Crop,
	Build,
}
