/*
 * The start button acts only while MenuMissions is active and neither the unlocked-content menu
 * nor the load-game menu is open. It loads the selected mission's scene if one is named, and
 * otherwise hands off to OrbitRotator.
 */
using UnityEngine;

public class ButtonStartMission : BlinkingButton {
	protected override void Action() {
		if (!myGUI.IsActiveMenu("MenuMissions"))
			return;
		if (myGUI.IsActiveMenu("MenuContentUnlocked"))
			return;
		if (myGUI.IsActiveMenu("MenuLoadGame"))
			return;
		
		if (MenuMissionSelection.Instance != null 
			&& MenuMissionSelection.Instance.CurrentPlanetMission != null
			&& !string.IsNullOrEmpty(MenuMissionSelection.Instance.CurrentPlanetMission.SceneName)) {
			var sceneName = MenuMissionSelection.Instance.CurrentPlanetMission.SceneName;

			Main.LoadLevel(sceneName);	
		} else {
			OrbitRotator.Instance.UseCurrentPlanet();
		}
	}
}
