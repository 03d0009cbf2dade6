/*
 * Lets the player tap a non-player object's collider to toggle a crosshair on the HP component it
 * belongs to.
 */
using UnityEngine;

public class HPColliderHolder : ContainerComponent, IColliderController
{
    private iHP _myUnit;
    public HPColliderHolder()
    {
    }
    /// <summary>
    /// Shared by all holders so that only one tap is handled per frame; LateUpdate clears it.
    /// </summary>
    public static bool ActionHandled = false;

    public void OnTouchDown()
    {
        // Taps are ignored for player-owned objects, while a blocking menu is open, or while the
        // time scale is at or below 0.01.
        if (_myUnit == null || parentContainer.FriendlyStatus == FriendlyStatuses.Player || myGUI.IsAnyBlockingMenuActive ||
            Time.timeScale <= 0.01f)
            return;
        if (ActionHandled)
            return;
        ActionHandled = true;
        if (_myUnit.Crosshair == null)
        {
            Crosshair.SetCrosshair(_myUnit);
        }
        else
        {
            Crosshair.RemoveCrosshair(_myUnit);
        }
    }

    public void OnTouchUp()
    {

    }

    public void OnTouchDrag(TouchEventArgs eventArgs)
    {

    }

    public void OnTouchCancel()
	{
		
	}

    public override void Init_DontCallMeManually()
    {
        gameObject.layer = 11;
    }

    public override void WakeUp_DontCallMeManually()
    {
        // Only HP components that allow a crosshair are cached.
        if (parentContainer.HP != null && parentContainer.HP.CanGetCrosshair)
            _myUnit = parentContainer.HP;
    }

    public override void Hibernate_DontCallMeManually()
    {
        _myUnit = null;
    }

    void LateUpdate()
    {
        ActionHandled = false;
    }
}
