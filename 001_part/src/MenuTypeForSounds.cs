/// <summary>
/// Sound categories for menus, where MAX equals 4, the count of the entries before it.
/// </summary>
public enum MenuTypeForSounds
{
	Hud,
	Menu,
	Close,
	Button,

	MAX,
}
