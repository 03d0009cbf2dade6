/*
 * Opens an external more-games web page. Before that it logs an analytics event, chosen by whether
 * the last mission was won and tagged with the loaded level's name.
 */
using UnityEngine;

public class MoreGamesButton : BlinkingButton
{
	protected override void Action()
	{
		if (GamePlay.State == GameState.Win)
		{
			GlobalStats.Log(FlurryEvents.Game_MenuEndMission_MoreGamesOnWin, new string[] { "LevelPlayed", Application.loadedLevelName });
		}else
		{
			GlobalStats.Log(FlurryEvents.Game_MenuEndMission_MoreGamesOnLose, new string[] { "LevelPlayed", Application.loadedLevelName });
		}
		EtceteraBinding.showWebPage(string.Empty, @"http://www.moregames.example/?u=REFERRAL_ID", false);
	}
}
