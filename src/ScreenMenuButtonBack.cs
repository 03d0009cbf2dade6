/*
 * Pressing this hides the menu named "ScreenMenu" through myGUI.
 */
using UnityEngine;

public class ScreenMenuButtonBack : ButtonBase
{
    protected override void Action()
    {
        myGUI.HideMenu("ScreenMenu");
    }
}
