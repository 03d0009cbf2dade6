/*
 * Hides the current menu and opens the language options menu.
 */
using UnityEngine;

public class ButtonLanguage : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();
		myGUI.ShowMenu("OptionsLanguage");
	}
}
