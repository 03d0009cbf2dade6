/*
 * Hides the current menu and opens the sound options menu.
 */
using UnityEngine;

public class ButtonSounds : ButtonBase
{
	protected override void Action()
	{
		parentMenu.Hide();
		myGUI.ShowMenu("OptionsSound");
	}
}
