/*
 * Hides the current menu and opens the main options menu.
 */
using UnityEngine;

sealed public class ButtonOptions : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();
		myGUI.ShowMenu("OptionsMain");
	}
}
