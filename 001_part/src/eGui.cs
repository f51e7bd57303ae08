/// <summary>
/// Form slots of Gui.Forms, the same numbers as eForm and Gui.eForms.
/// </summary>
public enum eGui
{
	NPC = 6,
	Quest = 7,
	Rewards = 8,
	BattlePicker = 9,
	Mercenary = 10,
	HUD = 11, //the battle form: FormTutCombat2 sends it "DoBoostTutorial"
	TutCombat1 = 19,
	TutCombat2 = 21,
	Thinking = 33,
}
