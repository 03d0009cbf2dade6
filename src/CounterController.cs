using System.Globalization;
using UnityEngine;

/// <summary>
/// Shows a whole number in a text label on this object; SetNumber changes it, and a sleeping
/// counter shows the last number when it wakes.
/// </summary>
public class CounterController : ContainerComponent
{
	public FontType Font = FontType.Big;
	public Vector3 TextOffset = Vector3.zero;

	private float _number;
	private ToolkitTextComponent _text;

	public override void Init_DontCallMeManually()
	{
	}

	public override void WakeUp_DontCallMeManually()
	{
		_text = Strings.Create(NumberText(), myTransform, TextOffset, HorizontalAlign.Center, VerticalAlign.Center, Font, 1f);
	}

	public override void Hibernate_DontCallMeManually()
	{
		if (_text != null)
		{
			_text.ReturnToPool();
			_text = null;
		}
	}

	public void SetNumber(float number)
	{
		_number = number;
		if (_text != null) _text.SetText(NumberText());
	}

	private string NumberText()
	{
		return ((int)_number).ToString(CultureInfo.InvariantCulture);
	}
}
