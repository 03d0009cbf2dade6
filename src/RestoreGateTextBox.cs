/*
 * Fills the first static text box with the gate restoration count. It then places the box at its
 * local position, shifted right by the scaled screen width delta.
 */
using System.Collections.Generic;
using UnityEngine;

public class RestoreGateTextBox : FadeableContainerComponent
{
	[SerializeField]
	private Vector2 _localPosition = new Vector2(0, -300);
	
	public override void WakeUp_DontCallMeManually()
	{
		base.WakeUp_DontCallMeManually();
		Container c = StaticContent[0];
		c.TextBox.TextParamList = new List<string>(){GamePlay.GateRestorationCount.ToString()};
		c.TextBox.UpdateText();
		myTransform.localPosition = _localPosition + Vector2.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale;
	}
}
