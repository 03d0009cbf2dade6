/*
 * A donate and credits menu that creates its thank-you robot hand on first show and reuses it
 * afterwards. It shows the hand on every show and hides it on hide. Escape closes the menu and
 * returns to MenuMissions or MenuPlanets, depending on the static Precursor.
 */
using UnityEngine;

/// <summary>
/// Donate and Credits Menu
/// </summary>
public class MenuDonate : MenuCleanRobotHand {

	public enum PrecursorType {
		MenuPlanets,
		MenuMissionSelection
	}

	[SerializeField]
	private GameObject _thanksHandPrefab;
	private Container _thanksHand;

	/// <summary>
	/// Static, so the value is shared by all instances and persists while this menu is closed.
	/// </summary>
	public static PrecursorType Precursor {get; set;}

	protected override void OnMenuShow() {
		base.OnMenuShow();
		// Pooling happens only on the first show, and the hand's ParentMenu link is set once at
		// that point.
		if (_thanksHand == null) { // ensure only one is created
			_thanksHand = ObjectPool.Get(_thanksHandPrefab);
			_thanksHand.WakeUp(myTransform, Vector3.zero);
			_thanksHand.myGameObject.GetComponent<RobotHand>().ParentMenu = this;
		}
		_thanksHand.myGameObject.GetComponent<RobotHand>().Show();
	}

	protected override void OnMenuHide() {
		base.OnMenuHide();
		if (_thanksHand != null) {
			_thanksHand.myGameObject.GetComponent<RobotHand>().Hide();
		}
	}

	void Update() {
		// Allow ESC key to exit
		if (myGUI.IsActiveMenu("MenuDonate")) {
			if(Input.GetKeyDown(KeyCode.Escape)) {			
				myGUI.HideMenu("MenuDonate");
				if (Precursor == PrecursorType.MenuMissionSelection) 
					myGUI.ShowMenu("MenuMissions");
				else 
					myGUI.ShowMenu("MenuPlanets");
			}
		}
	}
}
