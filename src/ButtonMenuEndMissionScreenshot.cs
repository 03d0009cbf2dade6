/*
 * Hides its parent menu for the screen menu and sets a static flag shared by all instances.
 */
using UnityEngine;

public class ButtonMenuEndMissionScreenshot : ButtonBase
{
    public static bool ShowMenuEndMission = false;
    protected override void Action()
    {
        ShowMenuEndMission = true;
        parentMenu.Hide();
        
        myGUI.ShowMenu("ScreenMenu");        
    }
}
