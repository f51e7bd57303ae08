/// <summary>
/// Form slots of Gui.Forms, the same numbers as eGui and Gui.eForms.
/// </summary>
public enum eForm
{
	Hud = 0,
	HudBuild = 1,
	HudArmy = 2,
	Market = 3,
	Exchange = 4,
	Icons = 5,
	Quest = 7,
	Battle = 9, //the battle picker
	Highlight = 18,
	IngameOptions = 22,
	Map = 16, //the conquest map (FormConquest, its BattleMap)
	DangerMessage = 13, //the explore status form: the explore icon opens it
}
