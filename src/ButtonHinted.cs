/// <summary>
/// Shows a pooled hint object while the button is held, and removes it when the press is released
/// or canceled or when the button hibernates. showHint returns any hint already shown before it
/// spawns a new one, so at most one instance exists in hintContainer. When Hint is null, nothing is
/// shown.
/// </summary>
public abstract class ButtonHinted : ButtonBase
{
    public UnityEngine.GameObject Hint;
    protected Container hintContainer;
    public UnityEngine.Vector2 HintPosition = new UnityEngine.Vector2(100, 200);

    public override void Hibernate_DontCallMeManually()
    {
        base.Hibernate_DontCallMeManually();
        hideHint();
    }

    override protected void Pressed()
    {
        base.Pressed();
        showHint();
    }
    
    override protected void Released()
    {
        base.Released();
        hideHint();
    }

    override protected void Canceled()
    {
        base.Canceled();
        hideHint();
    }

    protected void showHint()
    {
        if (Hint != null)
        {
            this.hideHint();
            this.hintContainer = ObjectPool.Get(Hint);
            this.hintContainer.WakeUp(HintPosition);
        }
    }

    protected void hideHint()
    {
        if (hintContainer != null)
        {
            hintContainer.ReturnToPool();
            hintContainer = null;
        }
    }
}
