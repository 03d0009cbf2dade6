/*
 * Button that hides every menu, then shows the donate menu.
 */
using UnityEngine;

public class ButtonMenuEndMissionDonate : ButtonBase
{
    protected override void Action()
    {
        Debug.Log("Call MenuDonate");
        myGUI.HideAllMenus();
        myGUI.ShowMenu("MenuDonate");
    }
}
