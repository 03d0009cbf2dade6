/*
 * Tracks a turret's experience and kit level and decides when it may be promoted to the next kit
 * and, at the last kit, upgraded. AddExp adds to a running total and raises the parent's promote
 * sign once that total reaches the next limit from the shared experience table. Promote then
 * advances the kit, pushes it to the parent gun and picks which sign to show next. The kit bounds,
 * the multiplier and whether an upgrader exists are read once in the constructor.
 */
using UnityEngine;

public class TurretRanking
{
	private TowerGunController parent = null;
	private float experience = 0;
	private int kit = 0;
	private int maxKit = 0;
	private bool upgraderExists = false;
	private float experienceMultiplier = 1.0f;
	
	public TurretRanking (TowerGunController _parent)
	{
		parent = _parent;
		experience = 0.0F;
		experienceMultiplier = GameSettings.settings.parsed_building_list[parent.UnitType].expmult;
		kit = GameSettings.settings.parsed_building_list[parent.UnitType].minKit;
		maxKit = GameSettings.settings.parsed_building_list[parent.UnitType].maxKit;
		// Read once here, so later changes to the upgrader do not affect canUpgrade.
		upgraderExists = (parent.ParentContainer.myGameObject.GetComponent<TurretUpgrader>() != null && parent.ParentContainer.myGameObject.GetComponent<TurretUpgrader>().canUpgrade());
	}

	public bool AddExp (float exp, bool isRestored)
	{
		// Restored amounts skip the multiplier; live gains are scaled, e.g. 10 with a multiplier
		// of 1.5 adds 15.
		if (isRestored) {
			experience += exp;
		} else {
			experience += exp * experienceMultiplier;
		}
		if (canPromote ()) {
			parent.showPromoteSign ();	
			if (GamePlay.GameTutorial != null) {
				GamePlay.GameTutorial.ShowTutorial (TutorialEvents.FirstPromoteEnabled, parent.ParentContainer, new Vector3 (0, 20, 0), 1);
			}
		}
		return true;
	}

	public bool canPromote ()
	{
		return isPromotable () && experience >= nextExperienceLimit;
	}

	public bool isPromotable ()
	{
		return kit < maxKit;
	}

	public bool canUpgrade ()
	{
		return kit == maxKit && isUpgradable ();
	}
	
	public bool isUpgradable ()
	{
		return upgraderExists;
	}
	
	public bool Promote ()
	{
		if (canPromote ()) {
			GamePlay.GameAchievements.Check (AchievementType.AllTowers);
			kit++;
			parent.SetGunKit (kit);
			// Experience is never reduced, so the running total may already pass the next limit
			// and allow another promotion straight away.
			if (canPromote ()) {
				parent.showPromoteSign ();
			} else if (canUpgrade ()) {
				parent.showUpgradeSign ();
				if (GamePlay.GameTutorial != null) {
					GamePlay.GameTutorial.ShowTutorial (TutorialEvents.FirstUpgradeEnabled, parent.ParentContainer, new Vector3 (0, 20, 0), 1);
				}
			} else {
				parent.hideUpgradeSign ();
			}
			if (EventManager.onTowerUpgradeRank != null) {
				EventManager.onTowerUpgradeRank.Invoke (parent.ParentContainer);
			}
			return true;
		}
		return false;
	}

	public void PromoteFromRestore (int kit)
	{
		this.kit = kit;
		parent.SetGunKit (kit);
		if (EventManager.onTowerUpgradeRank != null) {
			EventManager.onTowerUpgradeRank.Invoke (parent.ParentContainer);
		}
	}

	public float Experience {
		get { return experience; }
	}

	public int CurrentKit {
		get { return kit; }
	}

	/// <summary>
	/// Reads entry kit - 1 of the table, e.g. kit 2 compares against entry 1. At maxKit it returns
	/// 0, which canPromote never uses because isPromotable is false there.
	/// </summary>
	public float nextExperienceLimit {
		get {
			if (kit < maxKit) {
				return GameSettings.settings.system.exp_list [kit + 1 - 2].value;
			} else {
				return 0;
			}
		}
	}

	public float previousExperienceLimit {
		get {
			if (kit == 1) {
				return 0;
			} else {
				return GameSettings.settings.system.exp_list [kit - 2].value;
			}
		}
	}
}
