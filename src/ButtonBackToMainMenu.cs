/*
 * Back button that picks its target from whichever menu is open; the checks run in a fixed order
 * and the first match wins.
 */
using UnityEngine;
public class ButtonBackToMainMenu : ButtonBase
{
    protected override void Action()
    {
        // With the unlocked-content or load-game menu active, the button does nothing.
        if (myGUI.IsActiveMenu("MenuContentUnlocked"))
        {
            return;
        }

        if (myGUI.IsActiveMenu("MenuLoadGame"))
        {
            return;
        }

        if (myGUI.IsActiveMenu("MenuMissions"))
        {
            myGUI.HideMenu("MenuMissions");
            myGUI.ShowMenu("MenuPlanets");
        }
        else if (
            myGUI.IsActiveMenu("MenuPlanets") &&
            !myGUI.IsActiveMenu("MenuMissions"))
        {
            parentMenu.Hide();
            myGUI.ShowMenu("MenuMain");
            myGUI.FadeBackground(0.7f);

        }
        else if (myGUI.IsActiveMenu("MenuCredits"))
        {
            parentMenu.Hide();
            myGUI.ShowMenu("MenuMain");
            myGUI.FadeBackground(0.7f);
        }
        else if (myGUI.IsActiveMenu("MenuGameSlots"))
        {
            myGUI.HideMenu("MenuGameSlots");
            myGUI.ShowMenu("OptionsMain");
        }

        else if (myGUI.IsActiveMenu("OptionsSound"))
        {
            myGUI.HideMenu("OptionsSound");

            // Options main comes back only inside a menu level, e.g. a level named MainMenu
            // lowercases to mainmenu and matches.
            if (Main.GetCurrentLevel().ToLower().Contains("menu"))
                myGUI.ShowMenu("OptionsMain");
        }
    }
}
