using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// This menu provides common mission information block. It contains Title, Description  and Targets.
/// Locker Box does not require all that information, so all elements are optional. It depends on IsLockerNeeded property.
/// All prefab elements are optional. If they are missing then this menu will provide default set of prefab elements.
/// </summary>
public class MenuMissionDescription : MenuBase {
	public GameObject TitleBox;
	public GameObject DetailsBox;
	public GameObject TargetBox;
	public bool IsLockerNeeded;

	private Container _titleBox;
	private Container _detailsBox;
	private Container _targetBox;
	
	[SerializeField]
	private Vector3 _titleBoxPosition = new Vector3(-205, 257);

	[SerializeField]
	private Vector3 _detailsBoxPosition = new Vector3(-415, 237);

	[SerializeField]
	private Vector2 _targtBoxPosition = new Vector3(-415, -28);

	#region //	Unity OnLevelLoaded callbacks
	
	/// <summary>
	/// The axis origin is set before the base init, presumably so the base lays out from the
	/// bottom-left.
	/// </summary>
	public override void Init_DontCallMeManually() {
		AxisOrigin = Axis.BottomLeft;
		base.Init_DontCallMeManually();
		
		if (TitleBox != null) {
			_titleBox = ObjectPool.Get(TitleBox);
			_titleBox.myTransform.parent = myTransform;
		}
		//if lockerbox selected, the mission details block will be selected to xmlmissionlocker
		if (DetailsBox != null && !IsLockerNeeded) {
			_detailsBox = ObjectPool.Get(DetailsBox);
			_detailsBox.myTransform.parent = myTransform;
		}
		//if lockerbox selected, the mission details block target will be selected to xmlmissionlocker
		if (TargetBox != null && !IsLockerNeeded) {
			_targetBox = ObjectPool.Get(TargetBox);
			_targetBox.myTransform.parent = myTransform;
		}
	}

	public override void Hibernate_DontCallMeManually() {
		HibernateContainer(_titleBox);
		HibernateContainer(_detailsBox);
		HibernateContainer(_targetBox);
		
		base.Hibernate_DontCallMeManually();
	}

	/// <summary>
	/// The menu is pinned to the origin so the fixed child offsets resolve the same way on every
	/// wake-up.
	/// </summary>
	protected override void PostWakeUp() {
		myTransform.position = Vector3.zero;

		WakeUpContainer(_titleBox, _titleBoxPosition);
		WakeUpContainer(_detailsBox, _detailsBoxPosition);
		if (_detailsBox != null) {
			TextBox textBox = _detailsBox.TextBox;
			// Outside the iPhone build, targets sit just under the details text: e.g. details at y
			// 237 with a 100-high text give targets at y 142.
			if (!Main.IsIphoneVersion)//move details targetbox up if needed and justify textbox 
				_targtBoxPosition.y = _detailsBoxPosition.y - textBox.Height + 5;
			WakeUpContainer(_targetBox, _targtBoxPosition);
		}
		
	}
	
	#endregion 
	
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
	/// Writes string ids into the prefab TextBoxes, not into the pooled copies, so the data takes
	/// effect the next time containers are woken.
	/// </summary>
	public void SetMissionDescription(int descriptionStringId, int iPhoneDescriptionStringId, int titleStringId, int missionId, int totalMissions, XmlMissionTarget target) {
		//targets is not selected if this is MenuMissionLockerBox
		if (!IsLockerNeeded) {
			// select description string depending on platform
			DetailsBox.GetComponent<TextBox>().StringID = Main.IsIphoneVersion 
				? iPhoneDescriptionStringId : descriptionStringId;
		
			var targetBox = TargetBox.GetComponent<TextBox>();

			targetBox.TextParamList.Clear();
			targetBox.TextParamList.Add(Strings.Get(Const.MissionTargetsDictionary[target]));
		}

		var titleBox = TitleBox.GetComponent<TextBox>();

		// Title is formatted from the pattern as name, mission number and mission total, in that
		// order.
		titleBox.StringID = Const.StringIdMissionPattern;

		titleBox.TextParamList.Clear();
		titleBox.TextParamList.Add(Strings.Get(titleStringId));
		titleBox.TextParamList.Add(missionId.ToString(CultureInfo.InvariantCulture));
		titleBox.TextParamList.Add(totalMissions.ToString(CultureInfo.InvariantCulture));
	}
}
