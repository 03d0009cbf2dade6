/*
 * Base for sliding GUI menus built from pooled containers. Init parents the menu to the GUI,
 * anchors its positions to a screen corner or edge, collects its button containers and adds a
 * collider for hide-on-focus-loss. WakeUp places the background and parks the menu at
 * InitialPosition. Show and Hide slide the menu between InitialPosition and FinalOnscreenPosition,
 * and the end of a hide disables the owning container. Static name lists, keyed by the container's
 * prefab name, track which menus can block and which of those are currently shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class MenuBase : ContainerComponent, IColliderController
{
    #region BlockingMenus

    public GameObject Background;
    public GameObject[] buttonsPrefabs;
    public bool animateAppear;
    protected bool isRealTouch;
    public bool IsBlockingMenu = false;

    /// <summary>
    /// _blockingMenus is the registry of menu names that can block. _activeBlockingMenus lists the
    /// ones currently shown, in show order, so its last entry is the highest.
    /// </summary>
    private static List<string> _blockingMenus = new List<string>();
    private static List<string> _activeBlockingMenus = new List<string>();

    public static bool IsAnyBlockingMenuActive
    {
        get
        {
            return _activeBlockingMenus.Count > 0;
        }
    }

    public static string HighestBlockingMenuName
    {
        get
        {
            // Null when no blocking menu is active.
            return _activeBlockingMenus.LastOrDefault();
        }
    }

    public static void SetBlockingMenu(string name)
    {
        if (!_blockingMenus.Contains(name))
            _blockingMenus.Add(name);

        // The active entry is added even when the name is already active, so a name can appear
        // twice, and a removal then clears only one occurrence.
        _activeBlockingMenus.Add(name);
    }

    public static void RemoveBlockingMenu(string name)
    {
        if (_activeBlockingMenus.Contains(name))
            _activeBlockingMenus.Remove(name);
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    #endregion

    public Vector3 InitialPosition;
    public Vector3 FinalOnscreenPosition;
    public enum Axis{TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight, LeftCenter, RightCenter};
    
    protected Container[] buttons;

    private Container _background;

	public override void Init_DontCallMeManually()
    {
        gameObject.layer = 8;
        myTransform.parent = myGUI.MyTransform;


        SetMenuPosition();

        CreateButtons();

        // Without an explicit active zone, the background window size is used as the collider
        // area. When both are zero, no collider is added.
        if (activeZoneSize == Vector2.zero && backgroundWindowSize != Vector2.zero) activeZoneSize = backgroundWindowSize;
        
        if (hideOnFocusLoss && activeZoneSize != Vector2.zero) 
        {
            if (activeZoneSize == Vector2.zero)
            {
                Debug.Log("Menu is supposed to track focus loss, but menu window size is not specified, set activeZoneSize or provide background ImageObject");
            }
            // The box is centred on the menu, flat in Z and sized to the active zone: a zone of
            // 300×200 gives a size of (300, 200, 0).
            gameObject.AddComponent<BoxCollider>();
            ((BoxCollider)collider).center = Vector3.zero;
            ((BoxCollider)collider).size = new Vector3(activeZoneSize.x, activeZoneSize.y, 0f);
        }
        PostInit();
    }

    protected virtual void PostInit() { }

    private void CreateButtons()
    {
        if (buttonsPrefabs.Length == 0) return;

        //creating buttons
        buttons = new Container[buttonsPrefabs.Length];
        for (int i = 0; i < buttonsPrefabs.Length; i++)
        {
            if (buttonsPrefabs[i] == null) continue;
            buttons[i] = ObjectPool.Get(buttonsPrefabs[i]);
            buttons[i].myTransform.parent = myTransform;
            buttons[i].Button.SetParentMenu(this);
        }
    }

	private void SetMenuPosition()
    {
        // The anchor is added to both positions, so those positions are offsets from it. TopCenter
        // on a 960×640 screen adds (480, 640, 0), turning an InitialPosition of (0, 100, 0) into
        // (480, 740, 0).
        switch(AxisOrigin)
        {
            case (Axis.TopLeft):
                AxisAdjustVector = new Vector3(0, Const.ScreenHeight, 0);
                break;
            case (Axis.TopCenter):
                AxisAdjustVector = new Vector3(Const.ScreenWidth / 2, Const.ScreenHeight, 0);
                break;
            case (Axis.TopRight):
                AxisAdjustVector = new Vector3(Const.ScreenWidth, Const.ScreenHeight, 0);
                break;
            case (Axis.LeftCenter):
                AxisAdjustVector = new Vector3(0, Const.ScreenHeight / 2, 0);
                break;
            case (Axis.RightCenter):
                AxisAdjustVector = new Vector3(Const.ScreenWidth, Const.ScreenHeight / 2, 0);
                break;
            case (Axis.BottomLeft):
                AxisAdjustVector = new Vector3(0, 0, 0);
                break;
            case (Axis.BottomCenter):
                AxisAdjustVector = new Vector3(Const.ScreenWidth / 2, 0, 0);
                break;
            case (Axis.BottomRight):
                AxisAdjustVector = new Vector3(Const.ScreenWidth, 0, 0);
                break;

        }
        InitialPosition += AxisAdjustVector;
        FinalOnscreenPosition += AxisAdjustVector;
    }

    public override void WakeUp_DontCallMeManually()
    {
		if (Background != null)
		{
			_background = ObjectPool.Get(Background);
		    if (_background != null)
		    {
		        _background.myTransform.localScale = Vector3.one * 1f;
		        Const.ScaleChildren(1f, _background.myTransform, _background.myTransform);
		    }
			if (_background.Image != null)
			{
				// A zero backgroundWindowSize is filled in from the background image's own size;
				// otherwise the image is resized to the configured size.
				if (backgroundWindowSize == Vector2.zero)
				{
					backgroundWindowSize = new Vector2(_background.Image.width, _background.Image.height);
				}
				else
				{
					_background.Image.SetImageSize(backgroundWindowSize);
				}
			}
			_background.WakeUp(myTransform, backgroundOffset);
		}

        // A menu flagged as blocking registers its prefab name once, at wake-up, and Show then
        // counts it as active.
        if (IsBlockingMenu && !_blockingMenus.Contains(parentContainer.Prefab.name))
        {
            Debug.Log("Added to blockers: "+ parentContainer.Prefab.name);
            _blockingMenus.Add(parentContainer.Prefab.name);
        }

        PostWakeUp();

        // Wake-up leaves the menu at its start position, so the first Show slides from there.
        myTransform.position = InitialPosition;
    }

    protected virtual void PostWakeUp() { }

    public void Show()
    {
        // Only registered blocking menus are added to the active list; Hide removes one
        // occurrence.
        if (_blockingMenus.Contains(parentContainer.Prefab.name))
            _activeBlockingMenus.Add(parentContainer.Prefab.name);

        // The animation starts before IsActive and OnMenuShow. With animateAppear set, the hook
        // runs while the slide is under way; without it, the hook runs after the final position is
        // set.
        PlayShowAnimation();
        IsActive = true;
        OnMenuShow();
    }

    public void Hide()
    {
        if (_blockingMenus.Contains(parentContainer.Prefab.name) && _activeBlockingMenus.Contains(parentContainer.Prefab.name))
            _activeBlockingMenus.Remove(parentContainer.Prefab.name);

        PlayHideAnimation();
        IsActive = false;
        OnMenuHide();
    }

    public override void Hibernate_DontCallMeManually()
    {
		if (_background != null)
		{
            _background.ReturnToPool();
            _background = null;
		}
		
		if (buttons != null)
		{
	        for (int i = 0; i < buttons.Length; i++)
	        {
	            if (buttons[i] == null) continue;
                buttons[i].Disable();
            }
        }

        PostHibernate();
    }

    protected virtual void PostHibernate() { }

    protected virtual void OnMenuHide() { }
    protected virtual void OnMenuShow() { }

    public virtual void ProcessTouch(Vector2 pos, TouchPhase phase)
    {
        switch (phase)
        {
            // Every call ends by setting focusLost. An OnTouch callback must clear it before the
            // Ended phase is processed, or the touch counts as outside the menu and may hide it.
            case TouchPhase.Ended:
                if (focusLost) processFocusLoss();
                break;
            case TouchPhase.Moved:
                // isRealTouch marks a touch that moved after it began.
                isRealTouch = true;
                break;
            case TouchPhase.Began:
                isRealTouch = false;
                break;
        }

        focusLost = true;
    }

    private bool focusLost = true;

    public bool FocusLost
    {
        get
        {
            return focusLost;
        }
        set
        {
            if (focusLost == value) return;
            focusLost = value;
        }
    }

    protected virtual void processFocusLoss()
    {
        if (hideOnFocusLoss) { 
			Hide();
		}
    }

    public void OnTouchUp()
    {
        FocusLost = false;
    }

    public void OnTouchCancel()
    {
        FocusLost = false;
    }

    public void OnTouchDown()
    {
        FocusLost = false;
    }

    public void OnTouchDrag(TouchEventArgs eventArgs)
    {
        FocusLost = false;
    }
	
	protected void PlayShowAnimation(){
		// Stops any running slide first, so a hide tween that has just started on screen cannot
		// finish after this show and disable the menu.
		if(this.gameObject!=null) iTween.Stop(this.gameObject);
        // A menu already at its on-screen position is not moved again.
        if ((myTransform.position == FinalOnscreenPosition)) return;
		if (animateAppear) {
			myTransform.position = this.InitialPosition;
			// ignoretimescale keeps the slide running when the time scale is zero, and on
			// completion ShowAnimationFinished sets the exact final position.
			iTween.MoveTo(this.gameObject,
				iTween.Hash(new object[] {"position", this.FinalOnscreenPosition,
				                    "time", slideTime,
				                    "easetype","easeOutQuad",
				                    "oncomplete", "ShowAnimationFinished",
                                    "ignoretimescale",true}));
		}
		else ShowAnimationFinished();
	}

	protected void PlayHideAnimation(){
        // A menu already at its start position returns here, before the tween stop and before
        // HideAnimationFinished.
        if ((myTransform != null && myTransform.position == InitialPosition)) return;
		if (this.gameObject!=null) iTween.Stop(this.gameObject);
		if (animateAppear) {
			myTransform.position = this.FinalOnscreenPosition;
			iTween.MoveTo(this.gameObject,
					iTween.Hash(new object[] {"position", this.InitialPosition,
				                        "time", slideTime,
				                        "easetype","easeInQuad",
				                        "oncomplete", "HideAnimationFinished",
                                        "ignoretimescale",true}));
		}
		else HideAnimationFinished();
	}
	
	/// <summary>
	/// Every completed hide, animated or not, ends here and disables the owning container.
	/// </summary>
	protected void HideAnimationFinished(){
		myTransform.position = this.InitialPosition;
	    parentContainer.Disable();
	}
	
	protected void ShowAnimationFinished(){
		myTransform.position = this.FinalOnscreenPosition;
	}

    public float slideTime = 0.4f;
    public Vector2 backgroundWindowSize = Vector2.zero;
    public Vector2 backgroundOffset = Vector2.zero;
    public Vector2 activeZoneSize = Vector2.zero;
    public Axis AxisOrigin = Axis.TopCenter;
    Vector3 AxisAdjustVector = Vector3.zero;
    public bool hideOnFocusLoss = true;

    protected void MoveItemTo(GameObject showObject, Vector3 showPoint, float showTime)
    {
        showObject.transform.position = showPoint;
    }

    protected bool isActive;
    public abstract void Command(Hashtable args);

    /// <summary>
    /// Only the active list is cleared; registered blocking names remain.
    /// </summary>
    public static void ClearBlockingMenus()
    {
        _activeBlockingMenus.Clear();
    }
}
