/// <summary>
/// Toggle button: each release flips State between Up and Down and calls the matching PressedUp or
/// PressedDown.
/// </summary>
public abstract class ButtonTriggerBase : ButtonBase
{
    override protected void Pressed()
    {
    }

    override protected void Released()
    {
        Action();
    }

    override protected void Canceled()
    {
    }

    /// <summary>
    /// OnPressedUp - button must be pressed down to be pressedUp
    /// OnPressedDown - button must be in up state to be pressedDown
    /// </summary>
    override protected void Action()
    {
        // Try Up first; if already Up it returns false and the Down transition runs, so exactly
        // one handler fires per call.
        if (SetUpState()) return;
        if (SetDownState()) return;
    }

    protected bool SetUpState()
    {
        if (State == ButtonState.Up) return false;
        State = ButtonState.Up;
        PressedUp();
        return true;
    }

    protected bool SetDownState()
    {
        if (State == ButtonState.Down) return false;
        State = ButtonState.Down;
        PressedDown();
        return true;
    }

    protected abstract void PressedUp();
    protected abstract void PressedDown();
}
