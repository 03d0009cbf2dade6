using UnityEngine;
using System.Collections;

/// <summary>
/// This menu is called from Options Menu.
/// From Option Menu send prcessor MenuOptions
/// From this menu we return back to Option Menu
/// </summary>
public sealed class MenuGameSlots : MenuCleanRobotHand {

	/// <summary>
	/// Accepts no commands.
	/// </summary>
	public override void Command(Hashtable args) {
	}

	/// <summary>
	/// Escape leaves the slots menu and always returns to OptionsMain.
	/// </summary>
	void Update () {
		// Allow ESC key to exit
		if (myGUI.IsActiveMenu("MenuGameSlots")) {
			if(Input.GetKeyDown(KeyCode.Escape)) {			
				myGUI.HideMenu("MenuGameSlots");
				myGUI.ShowMenu("OptionsMain");
			}
		}		
	}
}
