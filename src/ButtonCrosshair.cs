/*
 * Drives a button that removes all crosshairs. The button stays Locked while there are none and is
 * pressable (Up) when at least one exists. The count-changed handler is called once at wake so the
 * state is right before any event arrives.
 */
using UnityEngine;

public class ButtonCrosshair : ButtonBase
{
    public override void WakeUp_DontCallMeManually ()
    {
        base.WakeUp_DontCallMeManually ();
        EventManager.OnCrosshairsCountChanged += OnCrosshairsCountChanged;
        OnCrosshairsCountChanged();
    }

    protected override void Action ()
    {
        Crosshair.RemoveAllCrosshairs();
    }
    
    public override void Hibernate_DontCallMeManually ()
    {
        EventManager.OnCrosshairsCountChanged -= OnCrosshairsCountChanged;
        base.Hibernate_DontCallMeManually ();
    }
    
    private void OnCrosshairsCountChanged()
    {
        State = Crosshair.CrosshairsCount > 0 ? ButtonState.Up : ButtonState.Locked;
    }
}
