/// <summary>
/// The screens of a ScreenController, in the order of its list.
/// </summary>
public enum ScreenIndex
{
	InGame,
	PauseMenu,
	Crashed,
	GameOver,
	SkipLevel
}
