/*
 * Shows a two-button alert that leads to the Game Center achievements screen or the total-score
 * leaderboard. A static state field carries the choice from ShowGameCenterDialog through the
 * button callback to ShowChosenItem. ShowChosenItem runs after a half-second Invoke on Instance,
 * so Awake must already have run on a scene object.
 */
using UnityEngine;
 
public class InnerGameCenterManager : MonoBehaviour
{
    public static InnerGameCenterManager Instance;

    private static GameCenterState GCState { get; set; }
    private static int DialogAchievements = 569;
    private static int DialogLeaderboard = 570;

    static InnerGameCenterManager()
    {
        GCState = GameCenterState.None;
    }

	private void Awake ()
	{
		Instance = this;
	}

    public static void ShowGameCenterDialog()
    {
        GCState = GameCenterState.Initial;
        // Removing before adding keeps exactly one subscription, however often the dialog is
        // shown.
        EtceteraManager.alertButtonClicked -= DialogButtonClicked;
        EtceteraManager.alertButtonClicked += DialogButtonClicked;
        EtceteraBinding.showAlertWithTitleMessageAndButtons(Strings.Get(DialogLeaderboard), string.Empty, Strings.Get(DialogAchievements), Strings.Get(DialogLeaderboard));
    }
     
    private static void DialogButtonClicked(string msg)
    {
        // The handler stays subscribed after the choice is shown, so later alert clicks arrive
        // here while the state is None and are ignored.
        if (GCState == GameCenterState.None)
        {
            return;    
        }
        
        switch (GCState)
        {
            case GameCenterState.Initial:
                if (msg == Strings.Get(DialogAchievements))
                {
                    GCState = GameCenterState.Achievements;
                    // Invoke finds the method by its name string, so renaming ShowChosenItem
                    // breaks this call.
                    Instance.Invoke("ShowChosenItem", 0.5f); 
                }
                else if (msg == Strings.Get(DialogLeaderboard))
                {
                    GCState = GameCenterState.Leaderboard;
                    Instance.Invoke("ShowChosenItem", 0.5f);
                }
                break;
        }
    }

    public void ShowChosenItem()
    {
        
        if (GCState == GameCenterState.Achievements)
        {
            // The state is reset before showing, so further clicks are ignored until the dialog
            // opens again.
            GCState = GameCenterState.None;
            GameCenterBinding.showAchievements();
        }
        else if (GCState == GameCenterState.Leaderboard)
        {
            GCState = GameCenterState.None;
            GameCenterBinding.showLeaderboardWithTimeScopeAndLeaderboard(GameCenterLeaderboardTimeScope.AllTime, Const.IOSLeaderboards[LeaderBoardType.total]);
        }
    }
}    
