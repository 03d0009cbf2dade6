/*
 * Drives one-time tutorial hints and the help screen. Each tutorial event has a shown flag,
 * persisted under "Tutorial" plus the event name, and a message string id taken from the tutorial
 * settings. ShowTutorial marks the event and, after an optional delay, freezes time, turns the
 * camera toward a target and shows a message; Defocus undoes all of it. The help screen is tweened
 * in and out in unscaled time, and its completion callbacks add the reset button, or release the
 * screen and unpause the game. A short real-time lock keeps a hint from being dismissed right
 * after it appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialController : ContainerComponent
{
	public GameObject FocusPrefab;
	public GameObject FocusPrefabIPhone;
	public GameObject MessagePrefab;
	public GameObject MessagePrefabIPhone;
	public GameObject HelpScreenPrefabEn;
	public GameObject HelpScreenPrefabRu;
	public GameObject HelpScreenPrefabEnIPhone;
	public GameObject HelpScreenPrefabRuIPhone;
	public GameObject ResetButtonPrefab;
	public Vector2 MessagePosition = Vector2.zero;
	public Vector2 MessagePositionIPhone = Vector2.zero;
	public Vector2 ResetButtonPosition = Vector2.zero;
	public float TutorialInterval = 1.0f;

	/// <summary>
	/// Picked once in Init for the current language and device.
	/// </summary>
	private GameObject _helpScreenPrefab;

	private Container _focusContainer;
	private Container _messageContainer;
	private Container _helpScreenContainer;
	private Container _resetButtonContainer;

	private TutorialEvents _invokeEvent;
	private Container _invokeTarget;
	private Vector3 _invokeOffset;
	private bool _isHelpScreenVisible;
	/// <summary>
	/// Time scale in effect before Focus froze the game, restored by Defocus.
	/// </summary>
	private float _cachedTimeScale = 1.0f;

	private readonly Vector3 _centerScreen = new Vector3 (Const.ScreenWidth / 2, Const.ScreenHeight / 2, -1);

	private float _lockDuration;
	private float _lockTimestamp;

	/// <summary>
	/// Static so IsAnyTutorialActive can report a focused hint without an instance.
	/// </summary>
	private static bool _focused = false;

	private Dictionary<TutorialEvents, bool> _tutorialEventFlagDict;
	private Dictionary<TutorialEvents, int> _tutorialEventMessageDict;

	public static bool HelpScreenActive { get; private set; }

	public static bool IsAnyTutorialActive {
		get { return HelpScreenActive || _focused; }
	}

	public override void Init_DontCallMeManually ()
	{
		_tutorialEventFlagDict = new Dictionary<TutorialEvents, bool> ();
		_tutorialEventMessageDict = new Dictionary<TutorialEvents, int> ();
		if (Strings.Language == Lang.RU) {
			_helpScreenPrefab = Main.IsIphoneVersion ? HelpScreenPrefabRuIPhone : HelpScreenPrefabRu;
			// Drops the reference to the unused language's prefab.
			HelpScreenPrefabEn = null;
		} else {
			_helpScreenPrefab = Main.IsIphoneVersion ? HelpScreenPrefabEnIPhone : HelpScreenPrefabEn;
			HelpScreenPrefabRu = null;
		}
		foreach (TutorialEvents tutorialEvent in System.Enum.GetValues(typeof(TutorialEvents))) {
			_tutorialEventFlagDict.Add (tutorialEvent, false);
			XmlTutorial xmlTutorial;
			if (GameSettings.settings.parsed_tutorial_list.TryGetValue (tutorialEvent, out xmlTutorial)) {
				_tutorialEventMessageDict.Add (tutorialEvent, xmlTutorial.message_string_id);
			} else {
				// -1 marks events with no tutorial entry in the settings.
				_tutorialEventMessageDict.Add (tutorialEvent, -1);
			}
		}
	}

	public override void WakeUp_DontCallMeManually ()
	{
		_focusContainer = null;
		_focused = false;
		_cachedTimeScale = 1.0f;
		_isHelpScreenVisible = false;
		_lockDuration = 0;
		_lockTimestamp = 0;
		Load ();
		// Both are removed in Hibernate; the text-box handler also removes itself once it fires.
		EventManager.onBeforeSave += Save;
		EventManager.onDestroyLoadedLevelTextBox += OnDestroyLoadedLevelTextBox;
	}

	public override void Hibernate_DontCallMeManually ()
	{
		Defocus ();
		EventManager.onBeforeSave -= Save;
		EventManager.onDestroyLoadedLevelTextBox -= OnDestroyLoadedLevelTextBox;
	}

	private void OnDestroyLoadedLevelTextBox ()
	{
		EventManager.onDestroyLoadedLevelTextBox -= OnDestroyLoadedLevelTextBox;
		ShowTutorialHelpScreen ();
	}

	public void ResetTutorial ()
	{
		// Keys are copied first because assigning a value through the indexer while enumerating
		// the Keys collection invalidates the enumerator.
		TutorialEvents[] keys = new TutorialEvents[_tutorialEventFlagDict.Keys.Count];
		_tutorialEventFlagDict.Keys.CopyTo (keys, 0);
		foreach (TutorialEvents key in keys) {
			_tutorialEventFlagDict [key] = false;
		}
		// The help screen stays marked as shown, so a reset replays only the hints.
		_tutorialEventFlagDict [TutorialEvents.ShowHelpScreen] = true;
	}
	
	private void Save ()
	{
		foreach (KeyValuePair<TutorialEvents, bool> pair in _tutorialEventFlagDict) {
			Persist.SetValue ("Tutorial" + pair.Key, pair.Value);
		}
	}

	private void Load ()
	{
		TutorialEvents[] keys = new TutorialEvents[_tutorialEventFlagDict.Keys.Count];
		_tutorialEventFlagDict.Keys.CopyTo (keys, 0);
		foreach (TutorialEvents key in keys) {
			_tutorialEventFlagDict [key] = Persist.GetValue ("Tutorial" + key, false);
		}
	}

	private void Focus (Container target, Vector3 screenOffset, int messageStringId)
	{
		if (target == null || FocusPrefab == null || MessagePrefab == null) {
			return;
		}
		// Only one hint can be focused at a time. Any previous one is cleared before the time
		// scale is cached, so the cached value is the restored one.
		Defocus ();
		_cachedTimeScale = Time.timeScale;
		Time.timeScale = 0;
		CameraGame.EnableAutoRotate (target.myTransform.position, 55);
		// The focus frame sits at screen center plus the offset, e.g. offset (0, 20, 0) places it
		// 20 units above center.
		Vector3 screenPos = new Vector3(Const.ScreenWidth / 2, Const.ScreenHeight / 2, 0) + screenOffset;
		_focusContainer = ObjectPool.Get (Main.IsIphoneVersion ? FocusPrefabIPhone : FocusPrefab);
		_focusContainer.WakeUp (Map.TransformFX);
		_focusContainer.myTransform.position = screenPos;
		ShowMessage (messageStringId);
		_focused = true;
	}
	
	private void Defocus ()
	{
		if (_focused) {
			HideMessage ();
			_focusContainer.ReturnToPool ();
			_focusContainer = null;
			CameraGame.DisableAutoRotate ();
			// Restores the scale cached by Focus rather than forcing normal speed.
			Time.timeScale = _cachedTimeScale;
			_focused = false;
		}
	}

	private void ShowMessage (int messageStringId)
	{
		_messageContainer = ObjectPool.Get (Main.IsIphoneVersion ? MessagePrefabIPhone : MessagePrefab);
		_messageContainer.WakeUp (_focusContainer.myTransform, Main.IsIphoneVersion ? MessagePositionIPhone : MessagePosition);
		_messageContainer.TextBox.Text = string.Empty;
		_messageContainer.TextBox.StringID = messageStringId;
		_messageContainer.TextBox.UpdateText ();
	}
	
	private void HideMessage ()
	{
		_messageContainer.ReturnToPool ();
		_messageContainer = null;
	}

	public void ShowTutorial (TutorialEvents e, Container target, Vector3 offset, float delay)
	{
		// The flag is set before the delay, so the same event cannot be queued twice; IsInvoking
		// blocks a second event while one is pending.
		if (_tutorialEventFlagDict [e] || IsInvoking () || _focused) {
			return;
		}
		GamePlay.UnpauseGame ();
		_tutorialEventFlagDict [e] = true;
		_invokeEvent = e;
		_invokeTarget = target;
		_invokeOffset = offset;
		if (delay > 0) {
			// Invoke runs on scaled time, so the delay does not elapse while Time.timeScale is 0.
			Invoke ("showTutorial", delay);
		} else {
			showTutorial ();
		}
	}

	public void ShowTutorialHelpScreen ()
	{
		// Shown automatically only once. The flag is set only after the screen finishes hiding, in
		// onHideHelpScreen.
		if (_tutorialEventFlagDict [TutorialEvents.ShowHelpScreen]) {
			return;
		}
		ShowHelpScreen ();
		GamePlay.PauseGame ();
	}

	private void showTutorial ()
	{
		if (_invokeTarget != null && _invokeTarget.alive) {
			Focus (_invokeTarget, _invokeOffset, _tutorialEventMessageDict [_invokeEvent]);
			_messageContainer.TextBox.StringID = _tutorialEventMessageDict [_invokeEvent];
			_messageContainer.TextBox.UpdateText ();
			// Starts the lock that makes HideTutorial ignore taps for TutorialInterval seconds of
			// real time.
			Lock (TutorialInterval);
		} else {
			// If the target died or vanished during the delay, the flag is cleared so the hint can
			// fire on a later occasion.
			_tutorialEventFlagDict [_invokeEvent] = false;
		}
	}
	
	public void HideTutorial ()
	{
		if (!IsLocked ()) {
			Defocus ();
		}
	}

	public void ShowHelpScreen ()
	{
		HelpScreenActive = true;
		myGUI.ShowMenu ("MenuBuildTurret");
		createHelpScreen ();
		myGUI.HUD.HidePauseLevelInfo ();
		myGUI.HUD.HibernateWaveBackground ();
		// Skips the tween when the screen is already visible or when no help screen prefab exists
		// for this setup.
		if (!_isHelpScreenVisible && _helpScreenContainer != null) {
			iTween.Stop (_helpScreenContainer.myGameObject);
			iTween.ScaleTo (_helpScreenContainer.myGameObject, iTween.Hash ("scale", Vector3.one, "time", 0.5f, "ignoretimescale", true));
			// iTween calls onShowHelpScreen on this object by name when the move ends, so that
			// method name must stay as is.
			iTween.MoveTo (_helpScreenContainer.myGameObject, iTween.Hash ("position", _centerScreen, "time", 0.5f, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "onShowHelpScreen"));
			_isHelpScreenVisible = true;
			Lock (TutorialInterval);
		}
	}
	
	public void HideHelpScreen ()
	{
		HelpScreenActive = false;
		if (_isHelpScreenVisible && _helpScreenContainer != null) {
			iTween.Stop (_helpScreenContainer.myGameObject);
			iTween.ScaleTo (_helpScreenContainer.myGameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "ignoretimescale", true));
			iTween.MoveTo (_helpScreenContainer.myGameObject, iTween.Hash ("position", _helpScreenContainer.Prefab.transform.position, "time", 0.5f, "ignoretimescale", true, "oncompletetarget", gameObject, "oncomplete", "onHideHelpScreen"));
			_isHelpScreenVisible = false;
			// The reset button goes immediately; the help screen itself is released by
			// onHideHelpScreen after the tween.
			destroyResetButton ();
		}
	}

	private void onShowHelpScreen ()
	{
		createResetButton ();
	}

	private void onHideHelpScreen ()
	{
		destroyHelpScreen ();
		// The first close of the automatic help screen marks it shown and undoes the pause from
		// ShowTutorialHelpScreen.
		if (!_tutorialEventFlagDict[TutorialEvents.ShowHelpScreen]) {
			_tutorialEventFlagDict [TutorialEvents.ShowHelpScreen] = true;
			GamePlay.UnpauseGame ();
		}
	}

	private void createHelpScreen ()
	{
		if (_helpScreenPrefab != null && _helpScreenContainer == null) {
			_helpScreenContainer = ObjectPool.Get (_helpScreenPrefab);
			// Starts off screen, shifted left by the screen width delta and at zero scale, so the
			// ShowHelpScreen tween grows it into the center.
			_helpScreenContainer.WakeUp (Map.TransformFX, Main.IsIphoneVersion ? 
				new Vector3 (512, 376) - Vector3.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale :
				_helpScreenContainer.Prefab.transform.position - Vector3.right * Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale);
			_helpScreenContainer.myTransform.localScale = Vector3.zero;
		}
	}
	
	private void destroyHelpScreen ()
	{
		if (_helpScreenContainer != null) {
			_helpScreenContainer.ReturnToPool ();
			_helpScreenContainer = null;
		}
	}

	private void createResetButton ()
	{
		if (_resetButtonContainer == null && ResetButtonPrefab != null) {
			_resetButtonContainer = ObjectPool.Get (ResetButtonPrefab);
			_resetButtonContainer.WakeUp (myTransform);
			_resetButtonContainer.myTransform.position = ResetButtonPosition;
		}
	}
	
	private void destroyResetButton ()
	{
		if (_resetButtonContainer != null) {
			_resetButtonContainer.ReturnToPool ();
			_resetButtonContainer = null;
		}
	}

	public void SwitchHelpScreen ()
	{
		if (_isHelpScreenVisible) {
			HideHelpScreen ();
		} else {
			myGUI.HUD.HidePauseLevelInfo ();
			ShowHelpScreen ();
		}
	}
	
	
	public void Lock (float duration)
	{
		_lockDuration = duration;
		_lockTimestamp = Time.realtimeSinceStartup;
	}

	public bool IsLocked ()
	{
		// Uses real time, so the lock expires even while the game is frozen; e.g. Lock(1) at 10.0
		// s stays locked until 11.0 s.
		return Time.realtimeSinceStartup - _lockTimestamp < _lockDuration;
	}

	private void Update ()
	{
		// Escape closes the help screen and any focused hint in one press.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (HelpScreenActive) {
				HideHelpScreen ();
			}
			if (_focused) {
				Defocus ();
			}
		}
	}
}
