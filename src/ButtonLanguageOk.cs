/*
 * Hides the language menu and returns to the main options.
 */
using UnityEngine;

public class ButtonLanguageOk : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();
		myGUI.ShowMenu("OptionsMain");
	}
}
