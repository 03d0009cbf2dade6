/*
 * Builds a top or bottom menu bar out of pooled prefabs when the part wakes up, then slides it
 * into place. WakeUp takes buttons, decoration objects and a background image from ObjectPool and
 * places the bar at its start position. It then tweens the parent container to the final position,
 * and after the slide time it starts the two lamp blocks blinking with the first button kept in
 * step. Hide and Show slide the bar out or in and lock or unlock its buttons. Hibernate gives
 * every pooled object back and clears the lists, so the next WakeUp builds the bar again from
 * scratch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlidingTopBottomMenuPart : ContainerComponent
{
	#region Editor lists
	/// <summary>
	/// When set, the bar is scaled to 0.77, and a top bar slides to (512, 610) instead of its usual
	/// final position; a bottom bar keeps its normal target.
	/// </summary>
	[SerializeField] private bool _minimized;
	// True for top menu, false for bottom.
	[SerializeField] private bool _isTop;
    [SerializeField] private bool _showLamps = true;
    [SerializeField] private GameObject _topImagePrefab;
	[SerializeField] private GameObject _bottomImagePrefab;
	[SerializeField] private GameObject _lampBlockPrefab;
	/// <summary>
	/// Paired by index with _buttonsPositions; the first button is the one whose BlinkingButton
	/// follows the lamp rhythm.
	/// </summary>
	[SerializeField] private List<GameObject> _buttonsPrefabs = new List<GameObject>();
	[SerializeField] private List<Vector3> _buttonsPositions = new List<Vector3>();
	[SerializeField] private List<GameObject> _staticContentPrefabs = new List<GameObject>();
	[SerializeField] private List<Vector3> _staticContentPositions = new List<Vector3>();
	#endregion
	#region Private fields
	private MenuBase _parentMenu;
	private List<Container> _buttons = new List<Container>();
	private List<Container> _staticContentObjects = new List<Container>();
	private Container _topImage;
	private Container _bottomImage;
	private Container _leftLampBlock;
	private Container _rightLampBlock;
	/// <summary>
	/// Makes StartBlinking and StopBlinking act only on a real change of state; WakeUp resets it.
	/// </summary>
	private bool _blinking;
    #endregion
    #region Static settings from GDD
    /// <summary>
    /// These static initializers read Main.IsIphoneVersion once, when the type is first used; on
    /// non-iPhone, for example, a top bar goes from y 1400 to y 725 and a bottom bar from y -600 to
    /// y 78.
    /// </summary>
    private static Vector3 _topStartPosition = Main.IsIphoneVersion ? new Vector3(512, 900) : new Vector3(512, 1400);
    private static Vector3 _topFinalPosition = Main.IsIphoneVersion ? new Vector3(512, 586) : new Vector3(512, 725);
    private static Vector3 _bottomStartPosition = Main.IsIphoneVersion ? new Vector3(512, -300) : new Vector3(512, -600);
    private static Vector3 _bottomFinalPosition = Main.IsIphoneVersion ? new Vector3(512, 214) : new Vector3(512, 78);
	/// <summary>
	/// Offsets passed to WakeUp with myTransform as parent: top lamp blocks sit 330 to each side,
	/// bottom ones 150.
	/// </summary>
	private static Vector3 _leftTopLampBlockPosition = new Vector3(-330, 37);
	private static Vector3 _rightTopLampBlockPosition = new Vector3(330, 37);
	private static Vector3 _leftBottomLampBlockPosition = new Vector3(-150, -48);
	private static Vector3 _rightBottomLampBlockPosition = new Vector3(150, -48);
	/// <summary>
	/// Used both as the tween time and as the delay before the lamps start.
	/// </summary>
	private static float _slideTime = 1.5f; // seconds
    #endregion
    #region Minimized mode
    private static float _minimizedScale = 0.77f;
    private static Vector3 _minimizedTopPosition = new Vector3(512, 610, 0);
    #endregion

	#region Public properties
	/// <summary>
	/// Buttons container.
	/// </summary>
	public IEnumerable<Container> Buttons
	{
		get
		{
			// Returns the live list, so it is empty after Hibernate until the next WakeUp fills
			// it.
			return _buttons;
		}
	}
	/// <summary>
	/// Decoration objects container.
	/// </summary>
	public IEnumerable<Container> StaticObjects
	{
		get
		{
			return _staticContentObjects;
		}
	}
	
	public MenuBase ParentMenu
	{
		get
		{
			return _parentMenu;
		}
		set
		{
			// Assigning the same menu skips the loop; otherwise each existing button is repointed,
			// and buttons created later get the menu in WakeUp.
			if (_parentMenu == value)
			{
				return;
			}
			_parentMenu = value;
			foreach (Container btn in _buttons)
			{
				btn.Button.SetParentMenu(_parentMenu);
			}
		}
	}

	#endregion
	public SlidingTopBottomMenuPart()
		: base()
	{
		ParentMenu = null;
	}

	public override void Init_DontCallMeManually()
	{
		//do nothing
	}

	public override void WakeUp_DontCallMeManually()
	{
		_blinking = false;
		// Create buttons
		int buttonsCount = Mathf.Min(_buttonsPrefabs.Count, _buttonsPositions.Count);
		for (int i = 0; i < buttonsCount; ++i)
		{
			Container cont = ObjectPool.Get (_buttonsPrefabs [i]);
			cont.WakeUp (myTransform, _buttonsPositions [i]);
			cont.Button.SetParentMenu(ParentMenu);
			_buttons.Add(cont);
		}
		// Stop blinking
		if (_buttons.Count > 0 && _buttons[0] != null)
		{
			BlinkingButton blinkingButton = _buttons[0].myGameObject.GetComponent<BlinkingButton>();
			if (blinkingButton != null)
			{
				blinkingButton.Blinker.StopBlink(0f);
			}
		}
		// Create static contents
		int staticCount = Mathf.Min(_staticContentPrefabs.Count, _staticContentPositions.Count);
		for (int i = 0; i < staticCount; ++i)
		{
			Container cont = ObjectPool.Get (_staticContentPrefabs [i]);
			cont.WakeUp (myTransform, _staticContentPositions [i]);
			_staticContentObjects.Add(cont);
		}
		// Set top or bottom image,start position, start led blink. 
		if (_isTop)
		{
			_topImage = ObjectPool.Get (_topImagePrefab);
			_topImage.WakeUp (myTransform, Vector3.zero);
		    if (_showLamps && _lampBlockPrefab != null)
		    {
                // The delay equals the slide time, so the lamps start as the 1.5 s slide-in ends.
                StartCoroutine(TopLedBlinkCoroutine(_slideTime));
		    }
            myTransform.position = _topStartPosition;
		}
		else
		{
			_bottomImage = ObjectPool.Get (_bottomImagePrefab);
			_bottomImage.WakeUp (myTransform, Vector3.zero);
		    if (_showLamps && _lampBlockPrefab != null)
		    {
		        StartCoroutine(BottomLedBlinkCoroutine(_slideTime));
		    }
            myTransform.position = _bottomStartPosition;
		}
        // Minimized mode support.
        myTransform.localScale = _minimized ? Vector3.one * _minimizedScale : Vector3.one;
        if (_minimized)
        {
            Const.ScaleChildren(1, myTransform, myTransform);
        }
        // Slide in.
		MoveIn();
	}

	/// <summary>
	/// Unlike the top version, this goes through StartBlinking, so the _blinking guard applies and
	/// lamp blocks are made at the bottom offsets only when missing.
	/// </summary>
	private IEnumerator BottomLedBlinkCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		StartBlinking();
	}

	/// <summary>
	/// Creates the lamp blocks only if they are absent, reusing those kept by StopBlinking, then
	/// starts both and syncs the first button to the left block.
	/// </summary>
	public void StartBlinking()
	{
		if (_blinking)
		{
			return;
		}
		_blinking = true;
		if (_leftLampBlock == null)
		{
			_leftLampBlock = ObjectPool.Get(_lampBlockPrefab);
			_leftLampBlock.WakeUp(myTransform, _leftBottomLampBlockPosition);
		}
		// Blink returns the left block's interval, which is reused below as the button's interval
		// and start offset.
		float interval = _leftLampBlock.myGameObject.GetComponent<LampBlock>().Blink(false);
		if (_rightLampBlock == null)
		{
			_rightLampBlock = ObjectPool.Get(_lampBlockPrefab);
			_rightLampBlock.WakeUp(myTransform, _rightBottomLampBlockPosition);
		}
		_rightLampBlock.myGameObject.GetComponent<LampBlock>().Blink(true);
		BlinkingButton blinkButton = _buttons[0].myGameObject.GetComponent<BlinkingButton>();
		if (blinkButton != null)
		{
			float blinkDuration = _leftLampBlock.myGameObject.GetComponent<LampBlock>().BlinkDuration;
			blinkButton.Blinker.BlinkDuration = blinkDuration;
			blinkButton.Blinker.BlinkInterval = interval;
			// Starting one interval from now on the real-time clock keeps the button in step with
			// the left lamp's timing.
			blinkButton.Blinker.Blink(Time.realtimeSinceStartup + interval);
		}
	}

	/// <summary>
	/// The lamp blocks are stopped but not returned to the pool, so the next StartBlinking reuses
	/// them where they are.
	/// </summary>
	public void StopBlinking()
	{
		if (!_blinking)
		{
			return;
		}
		_blinking = false;
		if (_leftLampBlock!= null)
		{
			_leftLampBlock.myGameObject.GetComponent<LampBlock>().StopBlinking();
		}
		if (_rightLampBlock != null)
		{
			_rightLampBlock.myGameObject.GetComponent<LampBlock>().StopBlinking();
		}
		BlinkingButton blinkButton = _buttons[0].myGameObject.GetComponent<BlinkingButton>();
		if (blinkButton != null)
		{
			blinkButton.Blinker.StopBlink(0f);
		}
	}

	/// <summary>
	/// The top bar sets up its lamps here without using _blinking, so a later StartBlinking call
	/// would still start the lamps again. Lamp blocks an earlier StartBlinking took go back first.
	/// </summary>
	private IEnumerator TopLedBlinkCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (_leftLampBlock != null) _leftLampBlock.ReturnToPool();
		if (_rightLampBlock != null) _rightLampBlock.ReturnToPool();
		_leftLampBlock = ObjectPool.Get(_lampBlockPrefab);
		_leftLampBlock.WakeUp(myTransform, _leftTopLampBlockPosition);
		float interval = _leftLampBlock.myGameObject.GetComponent<LampBlock>().Blink(false);
		_rightLampBlock = ObjectPool.Get(_lampBlockPrefab);
		_rightLampBlock.WakeUp(myTransform, _rightTopLampBlockPosition);
		_rightLampBlock.myGameObject.GetComponent<LampBlock>().Blink(true);
		// The button blinker takes the left block's duration and interval, as StartBlinking does.
		Blinker buttonBlinker = _buttons[0].myGameObject.GetComponent<BlinkingButton>().Blinker;
		float blinkDuration = _leftLampBlock.myGameObject.GetComponent<LampBlock>().BlinkDuration;
		buttonBlinker.BlinkDuration = blinkDuration;
		buttonBlinker.BlinkInterval = interval;
		buttonBlinker.Blink(Time.realtimeSinceStartup + interval);
	}

	/// <summary>
	/// Hide and Show only slide the bar and lock or unlock buttons; nothing is created or released.
	/// </summary>
	public void Hide()
    {
        MoveOut();
    }
	public void Show()
	{
		MoveIn();
	}

    /// <summary>
    /// Each image and lamp field is set back to null after its return, so StartBlinking's null
    /// checks make fresh blocks after the next WakeUp.
    /// </summary>
    public override void Hibernate_DontCallMeManually()
	{
        if (_topImage != null)
        {
            _topImage.ReturnToPool();
            _topImage = null;
        }
        if (_bottomImage != null)
        {
            _bottomImage.ReturnToPool();
            _bottomImage = null;
        }
		if (_leftLampBlock != null)
		{
			_leftLampBlock.ReturnToPool();
			_leftLampBlock = null;
		}
		if (_rightLampBlock != null)
		{
			_rightLampBlock.ReturnToPool();
			_rightLampBlock = null;
		}
		foreach (Container btn in _buttons)
		{
			btn.ReturnToPool();
		}
		_buttons.Clear();
		foreach (Container cont in _staticContentObjects)
		{
			cont.ReturnToPool();
		}
		_staticContentObjects.Clear();
	}

    /// <summary>
    /// Unlocks the buttons before the slide starts, so they can be pressed while the bar is still
    /// moving in.
    /// </summary>
    private void MoveIn()
    {
        foreach (Container btn in _buttons)
        {
            btn.Button.UnlockButton();
        }
        Hashtable ht = new Hashtable();
        // The target is the minimized top position (512, 610), or the normal top final position,
        // for a top bar; a bottom bar uses its final position whether minimized or not.
        ht.Add("position", _isTop ? (_minimized ? _minimizedTopPosition : _topFinalPosition) : _bottomFinalPosition);
        ht.Add("time", _slideTime);
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeOutQuad);
        // With timescale ignored, the bar slides even when the game's time scale is zero.
        ht.Add("ignoretimescale", true);
        iTween.MoveTo(this.parentContainer.myGameObject, ht);
    }

    /// <summary>
    /// Locks the buttons first so nothing can be pressed while the bar leaves; it eases in,
    /// speeding up toward the start position it came from.
    /// </summary>
    private void MoveOut()
    {
        foreach (Container btn in _buttons)
        {
            btn.Button.LockButton();
        }
        Hashtable ht = new Hashtable();
        ht.Add("position", _isTop ? _topStartPosition : _bottomStartPosition);
        ht.Add("time", _slideTime);
        ht.Add("islocal", true);
        ht.Add("easetype", iTween.EaseType.easeInQuad);
        ht.Add("ignoretimescale", true);
        iTween.MoveTo(this.parentContainer.myGameObject, ht);
    }
}
