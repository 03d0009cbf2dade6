using UnityEngine;

public sealed class MenuSkills : MenuCleanRobotHand
{
	public static MenuSkillsPreceeder Preceeder;

    /// <summary>
    /// Done saves before the menu hides; leaving any other way drops the changes.
    /// </summary>
    protected override void OnMenuHide()
    {
        base.OnMenuHide();
        GamePlay.LoadSkills();
    }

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
