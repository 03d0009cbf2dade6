/// <summary>
/// Frames of a menu button's highlight image: Idle is frame 0, Blink is frame 1.
/// </summary>
public enum MenuHighlightMode
{
	Idle = 0,
	Blink = 1
}
