/// <summary>
/// Records whether the skills menu was opened from the missions menu or the planets menu, then dims
/// the background, hides both of those menus and shows the skills menu.
/// </summary>
public class ButtonSkill : BlinkingButton {
    protected override void Action() {
        if (myGUI.IsActiveMenu("MenuMissions")) {
            MenuSkills.Preceeder = MenuSkillsPreceeder.Mission;
        }
        else if (myGUI.IsActiveMenu("MenuPlanets")) {
            MenuSkills.Preceeder = MenuSkillsPreceeder.Planet;
        }

        myGUI.FadeBackground(0.5f);
        myGUI.HideMenu("MenuMissions");
        myGUI.HideMenu("MenuPlanets");
        myGUI.ShowMenu("MenuSkills");
	}
}
