/*
 * Opens the Game Center dialog when the button is pressed.
 */
using UnityEngine;

public class ButtonLeaderBoards : ButtonBase
{
	protected override void Action()
	{
        InnerGameCenterManager.ShowGameCenterDialog();
	}
}
