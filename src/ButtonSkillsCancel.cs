/*
 * Hides its parent menu, shows the planets and missions menus, then activates missions for the
 * last selected planet.
 */
using UnityEngine;
using System.Timers;

public class ButtonSkillsCancel : ButtonBase
{	
    protected override void Action()
    {
		parentMenu.Hide(); 
        myGUI.ShowMenu("MenuPlanets");
        myGUI.ShowMenu("MenuMissions");
        myGUI.Command(iTween.Hash("ActivateMenu", "MenuMissions", "PlanetType", GamePlay.LastSelectedPlanet));
    }
}
