/*
 * Leaves the mission for the menu level after storing the current game state.
 */
using UnityEngine;

/// <summary>
/// Interface method "ESCAPE"
/// </summary>
public class ButtonMenuEndMissionEscape : ButtonBase
{
    protected override void Action()
    {
        GamePlay.GameExitFromMenu = false;
        GamePlay.MenuGameState = GamePlay.State;

        Main.LoadMenuLevel();
    }
}
