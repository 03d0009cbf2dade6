/*
 * A locker panel for a mission that shows an extra text box with the number of stars needed. In
 * init it pools the text box and parents it. Each wake-up resets this panel to the origin and
 * places the text at a fixed offset, and hibernate disables it. SetLockerBoxInfo writes the star
 * count into the text parameters.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// This menu provides button that locks mission and additional text.
/// All prefab elements here are required. 
/// </summary>
public class MenuMissionLockerBox : MenuBase {
	public GameObject AdditionalText;
	public bool IsLocked;
	
	private Container _additionalText;
	
	private Vector3 _additionalTextPosition = new Vector3(-87, -44, 0);
	
	#region //	Unity OnLevelLoaded callbacks
	public override void Init_DontCallMeManually() {
		AxisOrigin = Axis.BottomLeft;
		base.Init_DontCallMeManually();
		
		if (AdditionalText != null) {
			_additionalText = ObjectPool.Get(AdditionalText);
			_additionalText.myTransform.parent = myTransform;
		}
	}
	
	public override void Hibernate_DontCallMeManually() {
		HibernateContainer(_additionalText);		
		base.Hibernate_DontCallMeManually();
	}
	
	/// <summary>
	/// The position is reset to zero before the child is woken at its offset.
	/// </summary>
	protected override void PostWakeUp() {
		myTransform.position = Vector3.zero;
		
		WakeUpContainer(_additionalText, _additionalTextPosition);
	}
	
	#endregion
	
	public void SetStarsCount(int count) {
		
	}
	
	public override void Command(Hashtable args) {
		
	}
	
	private void WakeUpContainer(Container container, Vector3 position) {
		if (container != null) {
			container.WakeUp(position);
		}
	}
	
	private void HibernateContainer(Container container) {
		if (container != null) {
			container.Disable();
		}
	}

	/// <summary>
	/// Replaces all text parameters with the star count, formatted with the invariant culture, on
	/// the AdditionalText prefab's TextBox. For example, 12 becomes "12".
	/// </summary>
	public void SetLockerBoxInfo(int starsNeeded) {
		var text = AdditionalText.GetComponent<TextBox>();
		text.TextParamList.Clear();
		text.TextParamList.Add(starsNeeded.ToString(CultureInfo.InvariantCulture));
	}
}
