/// <summary>
/// Pressing hides the parent menu; the action step does nothing.
/// </summary>
public class ButtonHide : ButtonBase
{
	protected override void Pressed()
	{
		parentMenu.Hide();
	}
	
	protected override void Action()
	{

	}
}
