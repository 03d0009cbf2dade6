/*
 * Starts play from the main menu. A saved map name leads to the load-game menu; otherwise the
 * background fades and planet selection opens.
 */
using UnityEngine;

sealed public class ButtonPlay : BlinkingButton
{
	protected override void Action()
	{
        parentMenu.Hide();

        string mapName = Persist.GetValue<string>(SavedParam.MapName.ToString());

        if (!string.IsNullOrEmpty(mapName))
        {
            // Continue game
            myGUI.ShowMenu("MenuLoadGame");
        }
        else
        {
            myGUI.FadeBackground(0, 2);
            myGUI.ShowMenu("MenuPlanets");
        }
    }
}
