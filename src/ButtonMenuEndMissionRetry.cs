/*
 * Retry button: from the end-mission menu it logs an analytics event and reloads the level;
 * otherwise it opens the restart menu.
 */
using UnityEngine;

public class ButtonMenuEndMissionRetry : ButtonBase
{
    protected override void Action()
    {

        myGUI.HideAllPauseMenus();
        myGUI.HUD.HidePauseLevelInfo();
        
        if(!myGUI.IsActiveMenu("MenuEndMission"))
        {
            myGUI.ShowMenu("MenuRestart");
        }
        else
        {
            // The array alternates parameter names and values, five pairs in all.
            GlobalStats.Log(FlurryEvents.Game_Retry, new string[] 
            {          
                "Planet",    Main.GetCurrentPlanet().ToString(),
                "Level",    Main.GetCurrentLevel(),
                "Money",    GamePlay.Money.ToString(),
                "Tech",     GamePlay.Tech.ToString(), 
                "Lives",    GamePlay.Lives.ToString()
            });

            Main.ReloadCurrentLevel();
        }
    }
}
