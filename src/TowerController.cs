/*
 * Drives a tower through the pool's init, wake and hibernate calls. It keeps the tower in a shared
 * static list, plays its appear animation and raises tower created, destroyed, sold and upgrade
 * events. IsTowerActive gates the public actions. Selling plays a sell animation when the prefab
 * has one and otherwise refunds and pools the tower at once. Selecting the tower opens the tower
 * menu anchored above its tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerController : ContainerComponent
{
	[SerializeField]
	private GameObject towerColliderPrefab;

	public NumberEventHandler onGainExperience;

	/// <summary>
	/// Shared by every tower; entries are added on wake and removed on hibernate.
	/// </summary>
	public static List<Container> towerList = new List<Container>();

	/// <summary>
	/// Gates Sell, GainExperience and UpgradeTier; false before wake, after hibernate and after a
	/// sale.
	/// </summary>
	public bool IsTowerActive = false;

	public override void Init_DontCallMeManually()
	{
		InstantiateCollider();
	}

	public override void WakeUp_DontCallMeManually()
	{
		if (animation != null)
		{
			string appearAnimationName = parentContainer.Prefab.name + "Appear";
			if (animation[appearAnimationName] != null)
			{
				animation[appearAnimationName].speed = 1;

				// Force restart animation
				animation.Stop(appearAnimationName);
				animation.Rewind(appearAnimationName);
				animation.Play(appearAnimationName);
			}
		}

		towerList.Add(parentContainer);

		parentContainer.Color.onChangeSelectedStatus += ChangeSelectedStatusHandler;
		// The creation event is raised at the end of the frame, not during wake-up itself.
		StartCoroutine(CreateTowerCoroutine());
		IsTowerActive = true;
	}

	private IEnumerator CreateTowerCoroutine()
	{
		yield return new WaitForEndOfFrame();
		if (EventManager.onTowerCreate != null)
		{
			EventManager.onTowerCreate(parentContainer);
		}
	}

	public override void Hibernate_DontCallMeManually()
	{
		towerList.Remove(parentContainer);
		parentContainer.Color.onChangeSelectedStatus -= ChangeSelectedStatusHandler;

		if (EventManager.onTowerDestroy != null)
		{
			EventManager.onTowerDestroy(parentContainer);
		}

		// Listeners are dropped so a pooled instance that wakes again starts with none.
		onGainExperience = null;
		IsTowerActive = false;
	}

	public void Sell()
	{
		if (IsTowerActive)
		{
			Animation animation = parentContainer.myGameObject.animation;

			string sellAnimationName = parentContainer.Prefab.name + "Sell";
			if (animation != null && animation[sellAnimationName] != null)
			{
				animation.Play(sellAnimationName);
			}
			else
			{
				OnSellAnimationComplete();
			}

			// The type counter drops at once, even when the refund waits for the sell animation.
			TowerCost.SubtractTurret(parentContainer.Shoot.UnitType);
			if (EventManager.onTowerSell != null)
			{
				EventManager.onTowerSell(parentContainer);
			}
			// Clearing the flag makes a second Sell call do nothing.
			IsTowerActive = false;

			SoundManager.instance.fx.Play(SoundTrack.sell_turret);
		}
	}

	void OnSellAnimationComplete()
	{
		// Refund is the current rank's kit cost times sellrate, truncated; e.g. cost 150 at
		// sellrate 0.5 returns 75.
		int sumToReturn = (int)(GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].parsed_kit_list[parentContainer.Shoot.Rank].cost * GameSettings.settings.system.sellrate);
		GamePlay.DepositCash(sumToReturn);
		ReturnToPool();
	}

	public void GainExperience(float exp)
	{
		if (IsTowerActive && onGainExperience != null)
		{
			onGainExperience(exp);
		}
	}

	public void UpgradeTier()
	{
		if (IsTowerActive && EventManager.onTowerUpgradeTier != null)
		{
			EventManager.onTowerUpgradeTier(parentContainer);
		}
	}

	void ChangeSelectedStatusHandler(bool selected)
	{
	}

	public virtual void OnChangeRank(int rank)
	{
	}

	public virtual void ShowInfo()
	{
	}

	public virtual void HideInfo()
	{
	}

	private void InstantiateCollider()
	{
		if (towerColliderPrefab != null)
		{
			GameObject towerCollider = Instantiate(towerColliderPrefab) as GameObject;
			towerCollider.transform.parent = myTransform;
			towerCollider.transform.localPosition = Vector3.zero;
		}
	}
	
	// !!! NOTE: This is quite not nice, but I don't see other way to handle tower selection.
	// They feel spontaneous way to handle it, but we still depend from them.
	// I thought putting that work to another class or something (it eliminates dependability) but still
	// we need to add this function call to TowerController to even make it work. So that actually won't
	// give us so good results.

	public void OnSelect() {
		ShowTowerMenu();
	}

	private void ShowTowerMenu()
	{
		if( myGUI.IsAnyBlockingMenuActive )
		{
			return;
		}

		// Anchor is half a unit above the tile centre, taken through the game camera's viewport
		// into GUI world space with z flattened to 0.
		Vector3 anchor = CameraGame.Get().WorldToViewportPoint( Map.Tiles[ new Cell( myTransform ) ].Center + Vector3.up * 0.5f );
		anchor = CameraGUI.Get().ViewportToWorldPoint( anchor );
		anchor.z = 0;
		// Hiding first makes the menu show again and initialise for this tower even if it was
		// already open.
		myGUI.HideMenu( "MenuTower" );
		Container widget = myGUI.ShowMenu("MenuTower");
		MenuTower tower = widget.myGameObject.GetComponent<MenuTower>();
		tower.Initialize( parentContainer, anchor );
	}
}
