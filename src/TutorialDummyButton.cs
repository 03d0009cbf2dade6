/*
 * A button whose press only dismisses the current tutorial hint, unless the hint is locked.
 */
using UnityEngine;

public class TutorialDummyButton : ButtonBase
{
	protected override void Pressed ()
	{
		base.Pressed ();
		if (GamePlay.GameTutorial != null) {
			GamePlay.GameTutorial.HideTutorial ();
		}
	}
	
	protected override void Action ()
	{
	}
}
