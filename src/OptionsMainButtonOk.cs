/*
 * Hides the options menu and returns to the main menu.
 */
using UnityEngine;

public class OptionsMainButtonOk : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();
		myGUI.ShowMenu("MenuMain");
	}
}
