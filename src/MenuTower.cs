/*
 * Shows the context menu for a tapped, active tower, with sell, promote or upgrade buttons and a
 * hover info panel, kept on screen over the tower's tile. Initialize picks the buttons and
 * computes their costs from GameSettings, and Update repositions the menu and refreshes button
 * locks against current money and tech every frame. ProcessTouch drives everything else: finger
 * movement picks which info panel shows, and a finger release runs the action of the button under
 * it. Buttons and panels come from ObjectPool and are returned in OnMenuHide, which also clears
 * _tower, so the menu holds no tower after it closes.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

public class MenuTower : MenuBase
{
	public MenuTowerButton promoteButtonPrefab;
	public MenuTowerButton sellButtonPrefab;
	public MenuTowerButton upgrade1ButtonPrefab;
	public MenuTowerButton upgrade2ButtonPrefab;
	public MenuTowerButton okButtonPrefab;
	public MenuTowerButton cancelButtonPrefab;
	public MenuTowerInfo promoteInfoPrefab;
	public MenuTowerInfo upgradeInfoPrefab;
	public MenuTowerInfo sellInfoPrefab;
	public MenuTowerInfo towerInfoPrefab;

	/// <summary>
	/// Last finger position seen by Move; Vector2.zero means there is no earlier sample, so the
	/// first movement adds nothing to the total.
	/// </summary>
	private Vector2 _cachedFingerPosition = Vector2.zero;
	/// <summary>
	/// Set true on each show, so the release of the touch that opened the menu is normally ignored.
	/// </summary>
	private bool _isFirstTap = true;

	private Container _promoteButtonContainer = null;
	private Container _sellButtonContainer = null;
	private Container _upgrade1ButtonContainer = null;
	private Container _upgrade2ButtonContainer = null;
	private Container _okButtonContainer = null;
	private Container _cancelButtonContainer = null;
	private MenuTowerButtonEx _promoteButton = null;
	private MenuTowerButton _sellButton = null;
	private MenuTowerButton _upgrade1Button = null;
	private MenuTowerButton _upgrade2Button = null;
	private MenuTowerButton _okButton = null;
	private MenuTowerButton _cancelButton = null;

	private Container _tower = null;
	private TurretUpgrader _towerUpgrader = null;
	private int _promoteCost = 0;
	private int _upgrade1Cost = 0;
	private int _upgrade2Cost = 0;
	private int _upgrade1Tech = 0;
	private int _upgrade2Tech = 0;
	private int _sellCost = 0;
	private MenuTowerInfo _promoteInfo = null;
	private MenuTowerInfo _sellInfo = null;
	private MenuTowerInfo _upgradeInfo = null;
	private MenuTowerInfo _towerInfo = null;
	/// <summary>
	/// Branch (0 or 1) of the upgrade panel now shown, so hovering the other upgrade button
	/// rebuilds the panel.
	/// </summary>
	private int _upgradeInfoBranch;
	/// <summary>
	/// Sum of the squared lengths of each finger step, not the square of the total distance.
	/// </summary>
	private float _totalFingerMoveSqrLength = 0;
	
	public static bool Visible { get; private set; }

	protected override void OnMenuShow()
	{
		// HideMe is subscribed here and unsubscribed in OnMenuHide, so pausing, winning or losing
		// closes the menu only while it is open.
		base.OnMenuShow();
		myGUI.HideMenu("MenuBuildTurret");
		Visible = true;
		CameraGame.ScrollLock = true;
		myTransform.position = Vector3.zero;

		_totalFingerMoveSqrLength = 0;
		_cachedFingerPosition = Vector3.zero;
		_isFirstTap = true;
		EventManager.GamePause += HideMe;
		EventManager.onWin += HideMe;
		EventManager.onLoose += HideMe;
	}

	protected override void OnMenuHide()
	{
		CameraGame.ScrollLock = false;
		Visible = false;

		// Range marker and tower info are hidden before _tower is cleared, because nothing else
		// keeps a reference to the tower afterwards.
		if (_tower != null)
		{
			_tower.Shoot.hideRangeMarker();
			_tower.Tower.HideInfo();
		}

		HidePromoteButton();
		HideSellButton();
		HideUpgrade1Button();
		HideUpgrade2Button();
		HideOkButton();
		HideCancelButton();
		HidePromoteInfo();
		HideUpgradeInfo();
		HideSellInfo();
		HideTowerInfo();

		_tower = null;

		if (!Main.IsIphoneVersion)
			myGUI.ShowMenu("MenuBuildTurret");

		EventManager.GamePause -= HideMe;
		EventManager.onWin -= HideMe;
		EventManager.onLoose -= HideMe;

		base.OnMenuHide();
	}

	public void Initialize(Container theTower, Vector3 screenPosition)
	{
		// A null tower leaves the menu as it is; an inactive tower closes it.
		if (theTower == null)
			return;
		if (theTower.Tower.IsTowerActive)
		{
			myTransform.position = screenPosition;

			_tower = theTower;
			_towerUpgrader = theTower.myGameObject.GetComponent<TurretUpgrader>();
			// Radar, amplifier and coordinator towers get no sell button. Example: a kit cost of
			// 100 with a sell rate of 0.5 shows "$50", truncated by the int cast.
			if (theTower.Shoot.UnitType != XmlTagsUnitType.radar && theTower.Shoot.UnitType != XmlTagsUnitType.amplifier && theTower.Shoot.UnitType != XmlTagsUnitType.coordinator)
			{
				_sellCost = (int)(GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].parsed_kit_list[theTower.Shoot.Rank].cost * GameSettings.settings.system.sellrate);
				// When the tower can be promoted, the sell button may be placed with the same
				// rotated layout as the promote button.
				ShowSellButton(theTower.Shoot.Ranking.isPromotable());
				_sellButton.SetText("$" + _sellCost.ToString(CultureInfo.InvariantCulture));
			}
			if (theTower.Shoot.Ranking.isPromotable())
			{
				// The promote price is read from the kit of the next rank, Rank + 1.
				_promoteCost = (int)(GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].parsed_kit_list[theTower.Shoot.Rank + 1].cost_promote);
				ShowPromoteButton();
				_promoteButton.ShowImage(theTower.Shoot.Ranking.CurrentKit);
				_promoteButton.SetCosts(_promoteCost, 0);
			}
			else if (theTower.Shoot.Ranking.canUpgrade())
			{
				// Costs and tech are stored before ShowUpgrade1Button and ShowUpgrade2Button,
				// because those methods pass these fields to SetCosts when the buttons are
				// created.
				_upgrade1Cost = (int)GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].upgrade_list[0].cost;
				_upgrade2Cost = (int)GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].upgrade_list[1].cost;
				_upgrade1Tech = (int)GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].upgrade_list[0].tech;
				_upgrade2Tech = (int)GameSettings.settings.parsed_building_list[theTower.Shoot.UnitType].upgrade_list[1].tech;
				ShowUpgrade1Button();
				ShowUpgrade2Button();
				// Picks the icon for both upgrade buttons by unit type; any other type leaves them
				// without an image.
				switch (theTower.Shoot.UnitType)
				{
				case XmlTagsUnitType.rlauncher:
					_upgrade1Button.ShowImage(0);
					_upgrade2Button.ShowImage(0);
					break;
				case XmlTagsUnitType.spark:
					_upgrade1Button.ShowImage(1);
					_upgrade2Button.ShowImage(1);
					break;
				case XmlTagsUnitType.diz:
					_upgrade1Button.ShowImage(2);
					_upgrade2Button.ShowImage(2);
					break;
				case XmlTagsUnitType.radar:
					_upgrade1Button.ShowImage(3);
					_upgrade2Button.ShowImage(3);
					break;
				}
			}
			// Sets the first lock state right away instead of waiting for the next Update.
			UpdateButtons();

			theTower.Shoot.showRangeMarker();
			theTower.Tower.ShowInfo();
		}
		else
		{
			myGUI.HideMenu("MenuTower");
		}
	}

	private void UpdateButtons()
	{
		if (_tower != null)
		{
			if (_promoteButton != null)
			{
				// Promote is locked when the ranking forbids promotion or the price is above the
				// current money; the tech display is always marked as missing.
				_promoteButton.Locked = !_tower.Shoot.Ranking.canPromote() || _promoteCost > GamePlay.Money;
				_promoteButton.UpdateCosts(_promoteCost <= GamePlay.Money, false);
			}
			// While an upgrade is in progress the upgrade buttons keep their last lock state and
			// colours.
			if (_upgrade1Button != null && _upgrade2Button != null && !_towerUpgrader.UpgradeInProcess)
			{
				_upgrade1Button.Locked = _upgrade1Cost > GamePlay.Money || _upgrade1Tech > GamePlay.Tech;
				_upgrade1Button.UpdateCosts(_upgrade1Cost <= GamePlay.Money, _upgrade1Tech <= GamePlay.Tech);
				_upgrade2Button.Locked = _upgrade2Cost > GamePlay.Money || _upgrade2Tech > GamePlay.Tech;
				_upgrade2Button.UpdateCosts(_upgrade2Cost <= GamePlay.Money, _upgrade2Tech <= GamePlay.Tech);
			}
		}
	}

	private void Update()
	{
		UpdateButtons();
		if (_tower != null)
		{
			// Follows the tower: the tile center, raised by 0.5, is projected through the game
			// camera to the viewport and back out through the GUI camera, so the menu stays over
			// the tower when the view scrolls.
			Vector3 tpos = Map.Tiles[_tower.myTransform].Center + Vector3.up * 0.5f;
			Vector3 vpos = CameraGame.Get().WorldToViewportPoint(tpos);
			Vector3 pos = CameraGUI.Get().ViewportToWorldPoint(vpos);
			pos.z = 0;
			myTransform.position = pos;
		}

		// With time scale near zero the game is treated as paused, and the build menu is kept
		// hidden.
		if (Time.timeScale < 0.01f)
			myGUI.HideMenu("MenuBuildTurret");
	}

	/// <summary>
	/// Takes a button from the pool, parents it to the menu and places it at the prefab's local
	/// offset, or at that offset turned a quarter turn when inverse is set.
	/// </summary>
	private Container CreateButton(MenuTowerButton buttonPrefab,bool inverse)
	{
		Vector3 pos = buttonPrefab.transform.localPosition;
		if (inverse)
		{
			// Example: a prefab offset of (30, 60) becomes x = -60, moved 20 toward zero to -40,
			// and y = 30.
			pos.x = -buttonPrefab.transform.localPosition.y;
			if (pos.x < 0)
			{
				pos.x += 20;
			}
			else
			{
				pos.x -= 20;
			}
			
			pos.y = buttonPrefab.transform.localPosition.x;
		}
		Container button = ObjectPool.Get(buttonPrefab.gameObject);
		button.WakeUp(myTransform);
		button.myTransform.localPosition = pos;
		return button;
	}

	public override void Command(Hashtable args)
	{

	}

	public override void ProcessTouch(Vector2 pos, TouchPhase phase)
	{
		switch (phase)
		{
		case TouchPhase.Ended:
			// The release that ends the opening tap does nothing unless the finger moved more than
			// 100 squared units in total; for example, 5-unit steps add 25 each, so a fifth step
			// is needed.
			if (_isFirstTap)
			{
				_isFirstTap = false;
				if (_totalFingerMoveSqrLength > 100f)
					CheckPress(pos);
			}
			else
			{
				CheckPress(pos);
			}
			break;
		case TouchPhase.Began:
			ShowTowerInfo();
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			Move(pos);
			break;
		}
	}

	private void Move(Vector2 position)
	{
		// Adds the squared length of this step to the movement total.
		if (_cachedFingerPosition != Vector2.zero)
		{
			_totalFingerMoveSqrLength += (position - _cachedFingerPosition).sqrMagnitude;
		}
		_cachedFingerPosition = position;

		// Only the first button under the finger is checked, in this order; over OK or Cancel the
		// sell panel shows, and over no button the tower panel shows.
		if (_promoteButton != null && _promoteButton.Touch(position))
		{
			ShowPromoteInfo();
		}
		else if (_sellButton != null && _sellButton.Touch(position))
		{
			ShowSellInfo();
		}
		else if (_upgrade1Button != null && _upgrade1Button.Touch(position))
		{
			ShowUpgradeInfo(0);
		}
		else if (_upgrade2Button != null && _upgrade2Button.Touch(position))
		{
			ShowUpgradeInfo(1);
		}
		else if (_okButton != null && _okButton.Touch(position))
		{
			ShowSellInfo();
		}
		else if (_cancelButton != null && _cancelButton.Touch(position))
		{
			ShowSellInfo();
		}
		else
		{
			ShowTowerInfo();
		}
	}

	private void CheckPress(Vector2 position)
	{
		if (_tower != null)
		{
			// Sell, OK and Cancel react only when unlocked. Promote and upgrade close the menu
			// when touched even if locked, and they only spend resources when unlocked.
			if (_sellButton != null && !_sellButton.Locked && _sellButton.Touch(position))
			{
				OnSell();
			}
			else if (_promoteButton != null && _promoteButton.Touch(position))
			{
				if (!_promoteButton.Locked)
				{
					SoundManager.instance.fx.Play(SoundTrack.promote);
					SoundManager.instance.speech.Play(SoundTrack.Tower_RankImproved);
				    OnPromote();
				}
				myGUI.HideMenu("MenuTower");
			}
			else if (_upgrade1Button != null && _upgrade1Button.Touch(position))
			{
				if (!_upgrade1Button.Locked)
				{
					SoundManager.instance.fx.Play(SoundTrack.upgrade);
					SoundManager.instance.speech.PlayWithDelay(SoundTrack.Tower_UpgradeComplete, 1f);
					// Upgrade branches are numbered 1 and 2 here, while ShowUpgradeInfo uses 0 and
					// 1.
					OnUpgrade(1);
				}
				myGUI.HideMenu("MenuTower");
			}
			else if (_upgrade2Button != null && _upgrade2Button.Touch(position))
			{
				if (!_upgrade2Button.Locked)
				{
					SoundManager.instance.fx.Play(SoundTrack.upgrade);
					SoundManager.instance.speech.PlayWithDelay(SoundTrack.Tower_UpgradeComplete, 1f);
					OnUpgrade(2);
				}
				myGUI.HideMenu("MenuTower");
			}
			else if (_okButton != null && !_okButton.Locked && _okButton.Touch(position))
			{
				OnOk();
			}
			else if (_cancelButton != null && !_cancelButton.Locked && _cancelButton.Touch(position))
			{
				OnCancel();
			}
			else
			{
				// A release away from every button closes the menu.
				myGUI.HideMenu("MenuTower");
			}
		}
	}

	/// <summary>
	/// Each Show*Info method hides the other panels first, so at most one info panel is shown at a
	/// time; it builds a new panel only when none of its kind is shown yet.
	/// </summary>
	private void ShowPromoteInfo()
	{
		if (_promoteInfo == null)
		{
			HideUpgradeInfo();
			HideSellInfo();
			HideTowerInfo();
			Container c = ObjectPool.Get(promoteInfoPrefab.gameObject);
			c.WakeUp(myTransform);
			_promoteInfo = c.myGameObject.GetComponent<MenuTowerInfo>();
			// Takes the panel's iPhone or iPad position and shifts it left by
			// Const.ScreenWidthDelta times the GUI camera scale.
			c.myTransform.position = (Main.IsIphoneVersion ? _promoteInfo.IPhonePosition : _promoteInfo.IPadPosition)
				- (Vector2.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
			_promoteInfo.showPromoteInfo(_tower);
		}
	}
	private void HidePromoteInfo()
	{
		if (_promoteInfo != null)
		{
			_promoteInfo.ReturnToPool();
			_promoteInfo = null;
		}
	}
	private void ShowUpgradeInfo(int upgradeBranch)
	{
		if (_upgradeInfo == null || _upgradeInfoBranch != upgradeBranch)
		{
			HidePromoteInfo();
			HideUpgradeInfo();
			HideSellInfo();
			HideTowerInfo();
			_upgradeInfoBranch = upgradeBranch;
			Container c = ObjectPool.Get(upgradeInfoPrefab.gameObject);
			c.WakeUp(myTransform);
			_upgradeInfo = c.myGameObject.GetComponent<MenuTowerInfo>();
			c.myTransform.position = (Main.IsIphoneVersion ? _upgradeInfo.IPhonePosition : _upgradeInfo.IPadPosition)
				- (Vector2.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
			_upgradeInfo.showUpgradeInfo(_tower,upgradeBranch);
		}
	}
	private void HideUpgradeInfo()
	{
		if (_upgradeInfo != null)
		{
			_upgradeInfo.ReturnToPool();
			_upgradeInfo = null;
		}
	}
	private void ShowSellInfo()
	{
		if (_sellInfo == null)
		{
			HidePromoteInfo();
			HideUpgradeInfo();
			HideTowerInfo();
			Container c = ObjectPool.Get(sellInfoPrefab.gameObject);
			c.WakeUp(myTransform);
			_sellInfo = c.myGameObject.GetComponent<MenuTowerInfo>();
			c.myTransform.position = (Main.IsIphoneVersion ? _sellInfo.IPhonePosition : _sellInfo.IPadPosition)
				- (Vector2.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
			_sellInfo.showSellInfo(_tower);
		}
	}
	private void HideSellInfo()
	{
		if (_sellInfo != null)
		{
			_sellInfo.ReturnToPool();
			_sellInfo = null;
		}
	}
	private void ShowTowerInfo()
	{
		if (_towerInfo == null)
		{
			HidePromoteInfo();
			HideUpgradeInfo();
			HideSellInfo();
			Container c = ObjectPool.Get(towerInfoPrefab.gameObject);
			// Unlike the other panels, this one is woken without the menu transform passed as an
			// argument.
			c.WakeUp();
			_towerInfo = c.myGameObject.GetComponent<MenuTowerInfo>();
			c.myTransform.position = (Main.IsIphoneVersion ? _towerInfo.IPhonePosition : _towerInfo.IPadPosition)
				- (Vector2.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
			_towerInfo.showTowerInfo(_tower);
		}
	}
	private void HideTowerInfo()
	{
		if (_towerInfo != null)
		{
			_towerInfo.ReturnToPool();
			_towerInfo = null;
		}
	}

	/// <summary>
	/// Selling needs a second step: all action buttons are swapped for OK and Cancel, and the tower
	/// is sold only by OnOk.
	/// </summary>
	private void OnSell()
	{
		HidePromoteButton();
		HideSellButton();
		HideUpgrade1Button();
		HideUpgrade2Button();
		ShowOkButton();
		ShowCancelButton();
	}
	private void OnPromote()
	{
		GamePlay.WithdrawCash(_promoteCost);
		_tower.Shoot.Ranking.Promote();
		// Logged after Promote, so CurrentKit is the new rank.
		GlobalStats.Log(FlurryEvents.Game_Tower_PromoteTower, new string[] { "Tower", _tower.Shoot.UnitType.ToString(), "Rank", _tower.Shoot.Ranking.CurrentKit.ToString(CultureInfo.InvariantCulture) });
	}
	private void OnUpgrade(int upgradeBranch)
	{
		GlobalStats.Log(FlurryEvents.Game_Tower_UpgradeTower, new string[] { "Tower", _tower.Shoot.UnitType.ToString(), "Branch", upgradeBranch.ToString(CultureInfo.InvariantCulture) });
		if (upgradeBranch == 1)
		{
			GamePlay.WithdrawCash(_upgrade1Cost);
			GamePlay.WithdrawTech(_upgrade1Tech);
		}
		else
		{
			GamePlay.WithdrawCash(_upgrade2Cost);
			GamePlay.WithdrawTech(_upgrade2Tech);
		}
		// The upgrade itself is done by the tower's TurretUpgrader after the price has been
		// withdrawn.
		_tower.myGameObject.GetComponent<TurretUpgrader>().StartUpgradeTo(upgradeBranch);
	}
	private void OnOk()
	{
		// Logged before HideMenu, because OnMenuHide clears _tower.
		_tower.Tower.Sell();
		GlobalStats.Log(FlurryEvents.Game_Tower_SellTower, new string[] { "Tower", _tower.Shoot.UnitType.ToString(), "Rank", _tower.Shoot.Ranking.CurrentKit.ToString(CultureInfo.InvariantCulture) });
		myGUI.HideMenu("MenuTower");
	}
	private void OnCancel()
	{
		myGUI.HideMenu("MenuTower");
	}

	private void ShowPromoteButton()
	{
		if (_promoteButtonContainer == null && promoteButtonPrefab != null)
		{
			bool ifInverse = CheckButtonPositionInverse();

			_promoteButtonContainer = CreateButton(promoteButtonPrefab, ifInverse);
			_promoteButton = _promoteButtonContainer.myGameObject.GetComponent<MenuTowerButtonEx>();
		}
	}
	private void HidePromoteButton()
	{
		if (_promoteButtonContainer != null)
		{
			_promoteButtonContainer.ReturnToPool();
			_promoteButtonContainer = null;
			_promoteButton = null;
		}
	}
	private void ShowSellButton(bool isPromotable)
	{
		if (_sellButtonContainer == null && sellButtonPrefab != null)
		{
			bool ifInverse = false;
			if (isPromotable)
			{
				ifInverse = CheckButtonPositionInverse();
			}
			_sellButtonContainer = CreateButton(sellButtonPrefab, ifInverse);
			_sellButton = _sellButtonContainer.myGameObject.GetComponent<MenuTowerButton>();
			_sellButton.Locked = false;
		}
	}
	/// <summary>
	/// Returns true when the menu sits near the top or bottom of the GUI view: on iPhone, below
	/// 0.45 or above 0.55 viewport height; otherwise, below 0.35 or above 0.65.
	/// </summary>
	private bool CheckButtonPositionInverse()
	{
		float upBorder = Main.IsIphoneVersion ? 0.45f : 0.35f;

		float yOfScreenPosition = CameraGUI.Get().WorldToViewportPoint(myTransform.position).y;
		if(yOfScreenPosition < upBorder)
			return true;

		if (yOfScreenPosition > 1 - upBorder)
			return true;

		return false;
	}
	private void HideSellButton()
	{
		if (_sellButtonContainer != null)
		{
			_sellButtonContainer.ReturnToPool();
			_sellButtonContainer = null;
			_sellButton = null;
		}
	}
	private void ShowUpgrade1Button()
	{
		if (_upgrade1ButtonContainer == null && upgrade1ButtonPrefab != null)
		{
			_upgrade1ButtonContainer = CreateButton(upgrade1ButtonPrefab, false);
			_upgrade1Button = _upgrade1ButtonContainer.myGameObject.GetComponent<MenuTowerButton>();
			_upgrade1Button.SetCosts(_upgrade1Cost, _upgrade1Tech);
		}
	}
	private void HideUpgrade1Button()
	{
		if (_upgrade1ButtonContainer != null)
		{
			_upgrade1ButtonContainer.ReturnToPool();
			_upgrade1ButtonContainer = null;
			_upgrade1Button = null;
		}
	}
	private void ShowUpgrade2Button()
	{
		if (_upgrade2ButtonContainer == null && upgrade2ButtonPrefab != null)
		{
			_upgrade2ButtonContainer = CreateButton(upgrade2ButtonPrefab, false);
			_upgrade2Button = _upgrade2ButtonContainer.myGameObject.GetComponent<MenuTowerButton>();
			_upgrade2Button.SetCosts(_upgrade2Cost, _upgrade2Tech);
		}
	}
	private void HideUpgrade2Button()
	{
		if (_upgrade2ButtonContainer != null)
		{
			_upgrade2ButtonContainer.ReturnToPool();
			_upgrade2ButtonContainer = null;
			_upgrade2Button = null;
		}
	}
	private void ShowOkButton()
	{
		if (_okButtonContainer == null)
		{
			_okButtonContainer = CreateButton(okButtonPrefab, false);
			_okButton = _okButtonContainer.myGameObject.GetComponent<MenuTowerButton>();
			_okButton.Locked = false;
		}
	}
	private void HideOkButton()
	{
		if (_okButtonContainer != null)
		{
			_okButtonContainer.ReturnToPool();
			_okButtonContainer = null;
			_okButton = null;
		}
	}
	private void ShowCancelButton()
	{
		if (_cancelButtonContainer == null)
		{
			_cancelButtonContainer = CreateButton(cancelButtonPrefab, false);
			_cancelButton = _cancelButtonContainer.myGameObject.GetComponent<MenuTowerButton>();
			_cancelButton.Locked = false;
		}
	}
	private void HideCancelButton()
	{
		if (_cancelButtonContainer != null)
		{
			_cancelButtonContainer.ReturnToPool();
			_cancelButtonContainer = null;
			_cancelButton = null;
		}
	}

	private void HideMe()
	{
		myGUI.HideMenu("MenuTower");
	}
}
