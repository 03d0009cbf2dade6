/*
 * Closes the donation menu and returns to the menu that opened it: either the planet list, or the
 * missions menu for the last selected planet.
 */
using UnityEngine;

public class ButtonDonateBack : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();

		if (MenuDonate.Precursor == MenuDonate.PrecursorType.MenuPlanets)
		{
			myGUI.ShowMenu("MenuPlanets");
		}
		else
		{
            myGUI.Command(iTween.Hash("ActivateMenu", "MenuMissions", "PlanetType", GamePlay.LastSelectedPlanet));
		}
	}
}
