/// <summary>
/// Swipe directions; None is the default zero value, and Level.Swipe treats it as Right.
/// </summary>
public enum JoyStickDirection
{
	None, Up, Down, Left, Right
}
