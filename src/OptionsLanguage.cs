/*
 * Language options menu with a robot hand. Escape, while this menu is active, returns to the main
 * options menu.
 */
using System.Collections;

using UnityEngine;

public class OptionsLanguage : MenuCleanRobotHand
{
	public override void Command(Hashtable args)
	{
	}


	private void Update()
	{
		if (myGUI.IsActiveMenu("OptionsLanguage"))
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				myGUI.HideMenu("OptionsLanguage");
				myGUI.ShowMenu("OptionsMain");
			}
		}
	}
}
