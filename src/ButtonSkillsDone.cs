/*
 * Confirms skill changes: saves progress, plays the skills-improved speech, fades the background
 * and checks achievements. After one second it hides the menu and returns to the menu that
 * MenuSkills.Preceeder names.
 */
using UnityEngine;
using System.Collections;
using System.Timers;

public class ButtonSkillsDone : ButtonBase
{
    private bool _actionTriggered;

    public override void WakeUp_DontCallMeManually()
    {
        _actionTriggered = false;
        base.WakeUp_DontCallMeManually();
    }

    protected override void Action()
    {
        // Guards against repeated taps; the flag resets only on the next wake-up, so the save runs
        // once per wake.
        if (_actionTriggered)
        {
            return;
        }
        _actionTriggered = true;

        Persist.Save(false);

        SoundManager.instance.speech.Play(SoundTrack.Menu_SkillsImproved);
        myGUI.FadeBackground(0f);
        StartCoroutine(ShowMenu());

        GamePlay.CheckSkillAchievements();
    }

    IEnumerator ShowMenu()
    {
        yield return new WaitForSeconds(1f);
        parentMenu.Hide();

		switch (MenuSkills.Preceeder) 
		{
			case MenuSkillsPreceeder.Mission:
				myGUI.Command(iTween.Hash("ActivateMenu", "MenuMissions", "PlanetType", GamePlay.LastSelectedPlanet));
				break;
			case MenuSkillsPreceeder.Game:
				myGUI.ShowMenu("MenuMissions");
				break;
            case MenuSkillsPreceeder.Planet:
                myGUI.ShowMenu("MenuPlanets");
                break;
		}
    }
}
