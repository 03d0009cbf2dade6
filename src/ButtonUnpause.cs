using UnityEngine;

/// <summary>
/// Invisible button over the pause's level info; pressing it resumes the game.
/// </summary>
public class ButtonUnpause : ButtonBase
{
	protected override void Action()
	{
		GamePlay.UnpauseGame();
	}
}
