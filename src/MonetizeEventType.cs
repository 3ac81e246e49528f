/// <summary>
/// Six named event kinds, numbered 0 to 5 in declaration order.
/// </summary>
public enum MonetizeEventType
{
	StartingUp,
	LoadingMenu,
	LoadingGame,
	GameOver,
	CharReselect,
	ExitStore
}
