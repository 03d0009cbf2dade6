using UnityEngine;

public sealed class MenuSkills : MenuCleanRobotHand
{
	public static MenuSkillsPreceeder Preceeder;

    void Update()
    {
        if (myGUI.IsActiveMenu("MenuSkills") && Input.GetKeyDown(KeyCode.Escape))
        {
            myGUI.HideMenu("MenuSkills");

            // Escape returns to MenuMissions after a mission or a game, and to MenuPlanets
            // otherwise.
            if (Preceeder == MenuSkillsPreceeder.Mission || Preceeder == MenuSkillsPreceeder.Game)
            {
                myGUI.ShowMenu("MenuMissions");
            }
            else
            {
                myGUI.ShowMenu("MenuPlanets");
            }
        }
    }
}
