/*
 * Draws the in-mission heads-up display and reacts to pause, unpause, mission and resource events
 * raised through EventManager. PostWakeUp places the buttons and builds three Indicator counters
 * for money, tech and lives. It also parks the next-wave menu at y -100500, where it stays until
 * the loaded-level text box is destroyed. Pause and unpause then trade the wave background for the
 * pause-time level or restoration info. Pooled Containers are taken from ObjectPool and always
 * handed back and nulled, so a null field means that element is not shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Hud : MenuBase
{
	/// <summary>
	/// Set in both Start and PostWakeUp so other code can reach the HUD without a scene lookup.
	/// </summary>
	public static Hud Instance = null;
	
	/// <summary>
	/// Indices 0, 1 and 2 feed the money, tech and lives indicators; _indicators is sized to this
	/// array.
	/// </summary>
	public GameObject[] Icons;
	
	public GameObject	PopupMessagePrefab;
	/// <summary>
	/// At most one popup message exists at a time; Update returns it to the pool once its duration
	/// has passed.
	/// </summary>
	private Container   _popupMessage;
	public GameObject	PopupStringPrefab;
	
	private Indicator[] _indicators;
	
	/// <summary>
	/// Shifted by the screen width delta in PostWakeUp; index 4 is unshifted and is used as the
	/// pause-button position.
	/// </summary>
	public List<Vector2> ButtonPositions;
	
	public GameObject		LoadedLevelInfoPrefab;
	public GameObject		RestorationInfoPrefab;
	public GameObject		BottomLinePixelImage;
	public GameObject		WaveInfoTextBox;
	public GameObject		CrosshairPrefab;
	public GameObject		JumpingArrowPrefab;
	
	public Vector3 PopupMessagePosition = Vector3.zero;
	public Vector3 JumpingArrowPosition;
	
	private float _popupMessageTimestamp = 0;
	private float _popupMessageDuration =  0;
	/// <summary>
	/// Holds the next-wave menu's visible position while the menu is parked at y -100500.
	/// </summary>
	private Vector3 _menuNextWavePosition = Vector3.zero;
	private bool _loadedLevelTextBoxDestroyed;
	private Container _bottomLinePixelImage = null;
	private Container _waveInfoTextBox = null;
	private Container _loadedLevelInfo = null;
	private Container _jumpingArrow = null;
	private Container _restorationInfo = null;
	
	public int Money
	{
		get { return _indicators[0].Value; }
		set { _indicators[0].Value = value; }
	}
	
	public int Tech
	{
		get { return _indicators[1].Value; }
		set { _indicators[1].Value = value; }
	}
	
	public int Lives
	{
		get { return _indicators[2].Value; }
		set { _indicators[2].Value = value; }
	}

	public Container ButtonTime
	{
		// The second button from the inherited buttons array.
		get { return buttons[1]; }
	}
	
	void Start() {Instance = this;}
	
	void Update()
	{
		// Entries past index 2 stay null when Icons has more than three elements, so the null
		// check skips them.
		foreach (Indicator indicator in _indicators)
			if (indicator != null) indicator.Update();
		
		// Escape pauses a running game. When already paused, it leaves from the end-mission menu,
		// opens the quit menu, confirms a quit that is already open, or closes whichever pause
		// menu is shown. Tutorials block all of this except pausing.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Time.timeScale > 0)
			{
				GamePlay.PauseGame();
			}
			else if (!TutorialController.IsAnyTutorialActive)
			{
				if (myGUI.IsActiveMenu("MenuEndMission"))
				{
					Persist.Save();
					Main.LoadMenuLevel();
					return;
				}
				if (!myGUI.IsAnyPauseMenuActive())
				{
					myGUI.ShowMenu("MenuQuit");
				}
				else if (myGUI.IsActiveMenu("MenuQuit"))
				{
					Persist.Save();
					myGUI.HideMenu("LevelInfoMenu");
					Main.LoadMenuLevel();
				}
				else
					myGUI.HideAllPauseMenus();
			}
		}
		
		// Real time is used because Time.time stops while timeScale is 0, and a popup shown during
		// a pause would never expire.
		if (_popupMessage != null && (Time.realtimeSinceStartup - _popupMessageTimestamp) >= _popupMessageDuration)
		{
			_popupMessage.ReturnToPool();
			_popupMessage = null;
		}
	}
	
	public override void Command(Hashtable args){}
	
	protected override void PostWakeUp()
	{
		EventManager.UpdateMissionTaskIndicator += new VoidEventHandler(OnUpdateMissionTaskIndicator);
		EventManager.onDestroyLoadedLevelTextBox += new VoidEventHandler(OnDestroyLoadedLevelTextBox);
		EventManager.onMenuEndMission += new VoidEventHandler(OnMissionEnd);
		_menuNextWavePosition = MenuNextWave.Instance.transform.position;
		// Parks the menu far below the screen until OnDestroyLoadedLevelTextBox restores the saved
		// position.
		MenuNextWave.Instance.transform.position = new Vector3(_menuNextWavePosition.x, -100500f, 0f);
		_loadedLevelTextBoxDestroyed = false;
		
		float screenWidthDelta = Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale;
		
		// Buttons 0 to 3 and 7 move right and 5 and 6 move left by the same delta. For example, a
		// delta of 40 moves button 0 forty units right and button 5 forty units left.
		ButtonPositions[0] += Vector2.right * screenWidthDelta;
		ButtonPositions[1] += Vector2.right * screenWidthDelta;
		ButtonPositions[2] += Vector2.right * screenWidthDelta;
		ButtonPositions[3] += Vector2.right * screenWidthDelta;
		ButtonPositions[5] -= Vector2.right * screenWidthDelta;
		ButtonPositions[6] -= Vector2.right * screenWidthDelta;
		ButtonPositions[7] += Vector2.right * screenWidthDelta;
		
		buttons[0].WakeUp(myTransform, ButtonPositions[0]);
		buttons[1].WakeUp(myTransform, ButtonPositions[1]);
		buttons[2].WakeUp(myTransform, ButtonPositions[2]);
		buttons[3].WakeUp(myTransform, ButtonPositions[3]);
		// Buttons 4 and 8 start out of view; OnGamePause moves button 4 to ButtonPositions[4].
		buttons[4].WakeUp(myTransform, new Vector3(10500f, 0));
		buttons[5].WakeUp(myTransform, ButtonPositions[5]);
		buttons[6].WakeUp(myTransform, ButtonPositions[6]);
		buttons[7].WakeUp(myTransform, ButtonPositions[7]);
		buttons[8].WakeUp(myTransform, new Vector3(10500f, 0));
		
		if (GamePlay.SkillManager.GetSkillLevel(SkillTitle.FrenzyBase) == 0)
			HideFrenzyBlock();
		else
			ShowFrenzyBlock();
		// Example: on the non-iPhone layout with a zero delta, the counters sit at x -485 with
		// rows at y 50, 17 and -14.
		float horizontalOffset = (Main.IsIphoneVersion ? -350f : -485f) - screenWidthDelta;
		_indicators = new Indicator[Icons.Length];
		_indicators[0] = new Indicator(Icons[0], new Vector3(horizontalOffset, (Main.IsIphoneVersion ? -82f : 50f)), myTransform);
		_indicators[1] = new Indicator(Icons[1], new Vector3(horizontalOffset, (Main.IsIphoneVersion ? -113f : 17f)), myTransform);
		_indicators[2] = new Indicator(Icons[2], new Vector3(horizontalOffset, (Main.IsIphoneVersion ? -144f : -14f)), myTransform);
		// Must run after _indicators is created, because UpdateMoney writes to _indicators[0].
		UpdateMoney(0f);
		_indicators[1].Value = GamePlay.Tech;
		_indicators[2].Value = GamePlay.Lives;
		
		EventManager.onMoneyChange += new NumberEventHandler(UpdateMoney);
		EventManager.onTechChange += new NumberEventHandler(UpdateTech);
		EventManager.GamePause += new VoidEventHandler(OnGamePause);
		EventManager.GameUnpause += new VoidEventHandler(OnGameUnpause);
		
		// Raised only after the indicators exist and the handlers are subscribed, so listeners see
		// a working HUD.
		if (EventManager.onHUDWakedUp != null)
			EventManager.onHUDWakedUp();
		
		Instance = this;
		myGUI.ShowMenu("LevelInfoMenu");
	}
	
	private void OnMissionEnd()
	{
		// Unsubscribes itself, so this handler runs once per wake-up.
		EventManager.onMenuEndMission -= new VoidEventHandler(OnMissionEnd);
		HibernateWaveBackground();
	}
	
	private void OnDestroyLoadedLevelTextBox()
	{
		// One-shot: after this, OnGameUnpause is allowed to restore the wave background.
		EventManager.onDestroyLoadedLevelTextBox -= new VoidEventHandler(OnDestroyLoadedLevelTextBox);
		_loadedLevelTextBoxDestroyed = true;
		MenuNextWave.Instance.transform.position = _menuNextWavePosition;
		WakeUpWaveBackground();
	}
	
	private void WakeUpWaveBackground()
	{
		// Always clears both static elements first, so the null checks below always create fresh
		// ones with the current mission's width.
		HibernateWaveBackgroundStaticElements();
		
		if (GamePlay.State != GameState.Game)
			return;
		MenuNextWave.Instance.transform.position = _menuNextWavePosition;
		// Both elements shift left by this width. Example: width 100 with a zero delta on the
		// non-iPhone layout puts the bottom line at x 106 and the text box at x 272.
		int width = Const.NextWaveOffsets[GamePlay.VictoryTrigger.MissionTask];
		if (_bottomLinePixelImage == null)
		{
			_bottomLinePixelImage = ObjectPool.Get(BottomLinePixelImage);
			_bottomLinePixelImage.myGameObject.GetComponent<HudMenuMextWaveBackground>().AdditionalWidth = width;
			_bottomLinePixelImage.WakeUp(myTransform,
				new Vector3((Main.IsIphoneVersion ? 50 : 206f) - width + Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale, Main.IsIphoneVersion ? -538f : -670f));
		}
		
		if (_waveInfoTextBox == null)
		{
			_waveInfoTextBox = ObjectPool.Get(WaveInfoTextBox);
			_waveInfoTextBox.WakeUp(myTransform,
				new Vector3((Main.IsIphoneVersion ? 216 : 372f) - width + Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale, Main.IsIphoneVersion ? -542f : -675f));
		}
		
		OnUpdateMissionTaskIndicator();
	}
	
	protected override void PostHibernate()
	{
		EventManager.UpdateMissionTaskIndicator -= new VoidEventHandler(OnUpdateMissionTaskIndicator);
		HibernateWaveBackground();
		if (_loadedLevelInfo != null)
		{
			_loadedLevelInfo.ReturnToPool();
			_loadedLevelInfo = null;
		}
	}
	
	public void HibernateWaveBackground()
	{
		// Anything above -100499 counts as visible. Saving only in that case keeps a second call
		// from overwriting the stored position with the parked one.
		if (MenuNextWave.Instance.transform.position.y > -100499f)
		{
			_menuNextWavePosition = MenuNextWave.Instance.transform.position;
			MenuNextWave.Instance.transform.position = new Vector3(_menuNextWavePosition.x, -100500f, 0f);
		}
		
		HibernateWaveBackgroundStaticElements();
	}
	
	private void HibernateWaveBackgroundStaticElements()
	{
		if (_bottomLinePixelImage != null)
		{
			_bottomLinePixelImage.ReturnToPool();
			_bottomLinePixelImage = null;
		}
		if (_waveInfoTextBox != null)
		{
			_waveInfoTextBox.ReturnToPool();
			_waveInfoTextBox = null;
		}
	}
	
	private void UpdateMoney(float deltaMoney)
	{
		// Reads the total from GamePlay instead of applying the delta, so the display cannot drift
		// from the real value.
		_indicators[0].Value = GamePlay.Money;
		_indicators[0].Update();
	}
	
	private void UpdateTech(float deltaTech)
	{
		_indicators[1].Value = GamePlay.Tech;
		_indicators[1].Update();
	}
	
	private void ShowFrenzyBlock()
	{
		if (buttons[3] != null)
			buttons[3].myTransform.position = ButtonPositions[3];
	}
	
	private void HideFrenzyBlock()
	{
		if (buttons[3] != null)
			buttons[3].myTransform.position = new Vector3(100500f, 0f, 0f);
	}
	
	private void OnGameUnpause()
	{
		// After a win or loss, the end-of-mission screens own the display, so pause toggles change
		// nothing here.
		if (GamePlay.State == GameState.Win || GamePlay.State == GameState.Loose)
			return;
		
		// The next-wave menu stays parked until the loaded-level text box is gone.
		if (_loadedLevelTextBoxDestroyed)
			WakeUpWaveBackground();
		
		buttons[4].myTransform.position = new Vector3(100500f, 0f, 0f);
		myGUI.HideAllPauseMenus();
		HidePauseLevelInfo();
	}
	
	private void OnGamePause()
	{
		if (GamePlay.State == GameState.Win || GamePlay.State == GameState.Loose)
			return;
		
		HideRestorationGateBox();
		HibernateWaveBackground();
		buttons[4].myTransform.position = ButtonPositions[4];
		ShowPauseLevelInfo();
	}
	
	private void OnUpdateMissionTaskIndicator()
	{
		if (GamePlay.IsScreenshotDelayTriggered)
			return;
		
		switch (GamePlay.VictoryTrigger.MissionTask)
		{
			case VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled:
				// A wave number of zero or less is shown as wave 1.
				SetWavesInfo(UnitsWave.MaxWave, UnitsWave.CurrentWave <= 0 ? 1 : UnitsWave.CurrentWave);
				break;
			case VictoryTrigger.VictoryTriggerTypes.EarnedMoney:
				SetCollectedMoneyInfo();
				break;
			case VictoryTrigger.VictoryTriggerTypes.EnemyBuildingsDestroyed:
				SetEnemyBuildingHPInfo();
				break;
			default:
				ClearMissionTargets();
				break;
		}
	}
	
	private void SetEnemyBuildingHPInfo()
	{
		// Each setter does nothing while the text box is absent, for example during a pause or
		// before the loaded-level box is gone.
		if (_waveInfoTextBox == null)
			return;
		_waveInfoTextBox.TextBox.StringID = Const.StringIdEnemyFactoryInfo;
		// Locale-independent formatting keeps the digits the same on every device culture.
		_waveInfoTextBox.TextBox.TextParamList = new List<string>(){MainDestroyableHP.HPPercentage.ToString(CultureInfo.InvariantCulture)};
		_waveInfoTextBox.TextBox.UpdateText();
	}
	
	
	private void SetCollectedMoneyInfo() 
	{
		if (_waveInfoTextBox == null)
			return;
		_waveInfoTextBox.TextBox.StringID = Const.StringIdMoneyCollectedInfo;
		_waveInfoTextBox.TextBox.TextParamList = new List<string>(){GamePlay.GameStatistics.missionStatistics.moneyDeposit.ToString(CultureInfo.InvariantCulture), GamePlay.VictoryTrigger.MoneyNeeded.ToString(CultureInfo.InvariantCulture)};
		_waveInfoTextBox.TextBox.UpdateText();
	}
	
	private void SetWavesInfo(int maxWaves, int currentWave)
	{
		if (_waveInfoTextBox == null)
			return;
		
		_waveInfoTextBox.TextBox.StringID = Const.StringIdWaveInfo;
		_waveInfoTextBox.TextBox.TextParamList = new List<string>(){currentWave.ToString(CultureInfo.InvariantCulture), maxWaves.ToString(CultureInfo.InvariantCulture)};
		_waveInfoTextBox.TextBox.UpdateText();
	}
	
	private void ClearMissionTargets()
	{
		if (_waveInfoTextBox == null)
			return;
		// A StringID of -1 with empty text blanks the box for mission types that have no progress
		// line.
		_waveInfoTextBox.TextBox.StringID = -1;
		_waveInfoTextBox.TextBox.Text = string.Empty;
		_waveInfoTextBox.TextBox.UpdateText();
	}
	
	private void ShowPauseLevelInfo()
	{
		// A pending restoration request takes precedence over the loaded-level info. The flag is
		// cleared once the restoration box is shown, so later pauses show the level info again.
		if (!myGUI.ShowRestoreGateBox)
		{
			// The loaded-level info is created only outside the iPhone layout and when no help
			// screen is up.
			if (!Main.IsIphoneVersion && LoadedLevelInfoPrefab != null && _loadedLevelInfo == null && !TutorialController.HelpScreenActive)
			{
				_loadedLevelInfo = ObjectPool.Get(LoadedLevelInfoPrefab);
				_loadedLevelInfo.WakeUp(myTransform, new Vector3(100500f, 0f, 0f));
			}
		}
		else
		if (RestorationInfoPrefab != null && _restorationInfo == null && !TutorialController.HelpScreenActive)
		{
			_restorationInfo = ObjectPool.Get(RestorationInfoPrefab);
			_restorationInfo.WakeUp(myTransform, new Vector3(100500f, 0f, 0f));
			myGUI.ShowRestoreGateBox = false;
		}
	}
	
	public void ShowRestorationGateBox()
	{
		if (RestorationInfoPrefab != null && _restorationInfo == null && !TutorialController.HelpScreenActive)
		{
			_restorationInfo = ObjectPool.Get(RestorationInfoPrefab);
			_restorationInfo.WakeUp(myTransform, new Vector3(100500f, 0f, 0f));
		}
		
		if (JumpingArrowPrefab != null && _jumpingArrow == null)
		{
			_jumpingArrow = ObjectPool.Get(JumpingArrowPrefab);
			// Shifted right by the same screen delta as the right-anchored buttons.
			_jumpingArrow.WakeUp(myTransform, JumpingArrowPosition + Vector3.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
		}
	}
	
	public void HideRestorationGateBox()
	{
		if (_restorationInfo != null)
		{
			_restorationInfo.ReturnToPool();
			_restorationInfo = null;
		}
		if (_jumpingArrow != null)
		{
			_jumpingArrow.ReturnToPool();
			_jumpingArrow = null;
		}
	}
	
	public void HidePauseLevelInfo()
	{
		// Releases the restoration box too, but not the jumping arrow; only HideRestorationGateBox
		// releases that.
		if (_loadedLevelInfo != null)
		{
			_loadedLevelInfo.ReturnToPool();
			_loadedLevelInfo = null;
		}
		if (_restorationInfo != null)
		{
			_restorationInfo.ReturnToPool();
			_restorationInfo = null;
		}
	}
	
	public void ShowPopupMessage(int titleID, int messageID, float duration)
	{
		// A request made while a popup is still showing is dropped rather than queued.
		if (PopupMessagePrefab == null || _popupMessage != null)
			return;
		_popupMessage = ObjectPool.Get(PopupMessagePrefab);
		_popupMessage.WakeUp(PopupMessagePosition);
		_popupMessage.myGameObject.GetComponent<PopupMessage>().setMessage(titleID, messageID);
		_popupMessageTimestamp = Time.realtimeSinceStartup;
		_popupMessageDuration = duration;
	}
	
	public void ShowPopupStringMessage(string message, Vector3 position, Color color)		{ ShowPopupStringMessage(message, position, Vector3.zero, color); }
	public void ShowPopupStringMessage(string message, Vector3 position, Vector3 offset, Color color)
	{
		if (PopupStringPrefab == null)
			return;
		// String popups are not tracked; each call takes a new pooled container, and this class
		// never returns it to the pool.
		Container popup = ObjectPool.Get(PopupStringPrefab);
		popup.WakeUp();
		popup.myGameObject.GetComponent<PopupString>().ShowMessage(message, position, offset, color);
	}
}

/// <summary>
/// A HUD counter that redraws its text only when Value has been set since the last Update call.
/// </summary>
public class Indicator
{
	private int _val;
	private ToolkitTextComponent _representation;
	private bool _changed;
	private readonly Container _icon;
	
	public Indicator(GameObject icon, Vector3 pos, Transform parentTransform)
	{
		// The icon is parented to the HUD before waking, so pos is relative to the HUD transform.
		_icon = ObjectPool.Get(icon);
		_icon.myTransform.parent = parentTransform;
		_icon.WakeUp(pos);
	}
	
	public int Value
	{
		get { return _val; }
		set
		{
			// Assigning the same number still marks the counter changed and triggers a redraw.
			_changed = true;
			_val = value;
		}
	}
	
	public void Update()
	{
		if (!_changed)
			return;
		
		// The text object is created lazily on the first changed Update, 18 units right of the
		// icon, and is updated in place afterwards.
		if (_representation == null)
		{
			_representation = Strings.Create(_val.ToString(CultureInfo.InvariantCulture), _icon.myTransform, new Vector3(18f, 0f),
				HorizontalAlign.Left, VerticalAlign.Center, FontType.Small, 1f, TextAnchor.MiddleLeft);
			_representation.DrawLayer = SpriteLayer.l17_Hud;
			_representation.Mesh.color = Color.white;
			_representation.Commit();
		}
		else
			_representation.SetText(_val.ToString(CultureInfo.InvariantCulture));
		
		_changed = false;
	}
}
