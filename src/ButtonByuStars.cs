/*
 * Blinking button that starts blinking on wake-up and opens the donate menu, noting which menu it
 * came from.
 */
using System;
using UnityEngine;

public class ButtonByuStars : BlinkingButton
{
    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        // Real time ignores the game's time scale.
        Blinker.Blink(UnityEngine.Time.realtimeSinceStartup);
    }

    protected override void Action()
    {
        MenuDonate.Precursor = myGUI.IsActiveMenu("MenuPlanets") ? MenuDonate.PrecursorType.MenuPlanets : MenuDonate.PrecursorType.MenuMissionSelection;

        myGUI.HideAllMenus();
        myGUI.ShowMenu("MenuDonate");
    }
}
