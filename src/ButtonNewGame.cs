/*
 * Flags a new game, hides this menu and opens planet selection.
 */
using UnityEngine;

sealed public class ButtonNewGame : ButtonBase
{
	protected override void Action()
	{
		GamePlay.IsNewGame = true; 
		parentMenu.Hide();
		myGUI.ShowMenu("MenuPlanets");
	}
}
