/*
 * Main options menu with a robot hand. Escape, while this menu is active, closes it and shows the
 * main menu.
 */
using UnityEngine;

public class MainMenuOptions : MenuCleanRobotHand
{
    void Update()
    {
        if (myGUI.IsActiveMenu("OptionsMain"))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                myGUI.HideMenu("OptionsMain");
                myGUI.ShowMenu("MenuMain");
            }
        }
    }
}
