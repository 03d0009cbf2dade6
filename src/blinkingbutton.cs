/*
 * BlinkingButton extends ButtonBase with a pooled blink overlay slightly larger than the button.
 * ButtonBase is the common button. Init sizes it. WakeUp adds a collider, snaps its position, sets
 * the icon, switches the state to Up (which builds the label and background) and then calls the
 * subclass hook PostWakeUp. Touch callbacks route through Pressed, Released and Canceled, which
 * honour the Locked flag, the global AreButtonsDisabled switch and blocking menus before changing
 * state and, on release, running the subclass Action. Hibernate returns every pooled piece and
 * resets the state to Down so the next wake-up rebuilds it.
 */
using UnityEngine;

public abstract class BlinkingButton : ButtonBase, IBlinkable
{
    [SerializeField]
    private GameObject _blinkPrefab;

    [SerializeField]
    private bool _blinkLooped;

    /// <summary>
    /// The overlay is ButtonSize times this factor, so a 100x40 button gets a 120x48 blink.
    /// </summary>
    [SerializeField]
    private float _blinkSizeMiltiplier = 1.2f;

    [SerializeField]
    private Color _blinkBackgroundColor = Color.white;

    [SerializeField]
    private float _blinkDuration = 0.5f;

    [SerializeField]
    private float _blinkInterval = 2.0f;

    private Container _blink;

    /// <summary>
    /// Null when no overlay exists or the overlay has no Image.
    /// </summary>
    public Blinker Blinker
    {
        get
        {
            if (_blink == null || _blink.Image == null)
            {
                return null;
            }

            return _blink.Image.Blinker;
        }
    }

    public override void WakeUp_DontCallMeManually()
    {
        // The base wake-up, including PostWakeUp, runs before the overlay is created, so subclass
        // PostWakeUp code cannot reach the Blinker yet.
        base.WakeUp_DontCallMeManually();

        if (_blinkPrefab != null)
        {
            _blink = ObjectPool.Get(_blinkPrefab);

            // The size is set before WakeUp attaches the overlay at the button's origin; colour
            // and blinker timing are applied after.
            _blink.ImageObject.SetImageSize(ButtonSize * _blinkSizeMiltiplier);
            _blink.WakeUp(myTransform, Vector3.zero);
            _blink.ImageObject.SetColor(_blinkBackgroundColor);
            this.Blinker.BlinkDuration = _blinkDuration;
            this.Blinker.BlinkInterval = _blinkInterval;
            this.Blinker.Looped = _blinkLooped;
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        // The overlay goes back to the pool before the base returns the label, icon and
        // background.
        if (_blink != null)
        {
            _blink.ReturnToPool();
            _blink = null;
        }

        base.Hibernate_DontCallMeManually();

    }
}
/// <summary>
/// Base class for button
/// </summary>
public abstract class ButtonBase : ContainerComponent, IColliderController
{
    protected static bool screenSave = false;
    protected static bool showMenuScreen;
    /// <summary>
    /// Shared by every button. While true, Pressed and Released do nothing, but Canceled still
    /// returns a button to Up.
    /// </summary>
    public static bool AreButtonsDisabled;
    /// <summary>
    /// icon image
    /// </summary>
    public GameObject IconImageObject;
    /// <summary>
    /// icon local position
    /// </summary>
    public Vector3 IconLocalPoition;
    /// <summary>
    /// button up image
    /// </summary>
    public GameObject BackgroundPrefabUp;
    /// <summary>
    /// button down image
    /// </summary>
    public GameObject BackgroundPrefabDown;
    /// <summary>
    /// button locked image
    /// </summary>
    public GameObject BackgroundPrefabLocked;
    /// <summary>
    /// button size
    /// </summary>
    public Vector2 ButtonSize = Vector2.zero;
    /// <summary>
    /// button name string id
    /// </summary>
    public int StringID = -1;
    /// <summary>
    /// button name color
    /// </summary>
    public Color StringColor = Color.white;
    /// <summary>
    /// substring color
    /// </summary>
    public Color SubStringColor = Const.yellow;
    /// <summary>
    /// List of arguments for format
    /// </summary>
    public System.Collections.Generic.List<object> FormatStringParameters = new System.Collections.Generic.List<object>();
    /// <summary>
    /// Scale factor of the button string.
    /// </summary>
    public float StringScale = 1.0f;
    /// <summary>
    /// Determines whether presses are ignored while another blocking menu is on top.
    /// </summary>
    public bool IsAffectingByBlokingMenus = false;

    /// <summary>
    /// Event for notification to Flurry tracking service about button pressed.
    /// </summary>
    public FlurryEvents FlurryEvent = FlurryEvents.Empty;
    /// <summary>
    /// Button action when it is pressed
    /// </summary>
    protected abstract void Action();

    /// <summary>
    /// Scale passed to the substring text when it is first created.
    /// </summary>
    [SerializeField]
    private float _substringScale = 1.0f;
    [SerializeField]
    private CustomColor _customStringColor = CustomColor.None;
    /// <summary>
    /// parent menu component
    /// </summary>
    protected MenuBase parentMenu;
    /// <summary>
    /// button name text string
    /// </summary>
    protected ToolkitTextComponent buttonName;
    /// <summary>
    /// button substring text string
    /// </summary>
    protected ToolkitTextComponent buttonSubString;
    /// <summary>
    /// button icon container
    /// </summary>
    protected Container buttonIcon;
    /// <summary>
    /// Set in Init to place the substring at the button's right edge, half a line above its bottom
    /// edge.
    /// </summary>
    protected Vector2 subStringOffset;
    /// <summary>
    /// Unlike ButtonState.Locked, this flag leaves the look unchanged and makes every touch
    /// callback return at once.
    /// </summary>
    protected bool Locked;
    /// <summary>
    /// Starts as Down so the first WakeUp's switch to Up is not skipped as a repeat.
    /// </summary>
    protected ButtonState m_state = ButtonState.Down;

    private Container background;
    /// <summary>
    /// True until the first background of a wake-up is sized; that one uses the unscaled
    /// ButtonSize, and later ones use the world-scaled size.
    /// </summary>
    private bool _beforeScale = true;

    public float Width
    {
        get { return ButtonSize.x; }
    }

    public float Height
    {
        get { return ButtonSize.y; }
    }

    /// <summary>
    /// button state: down/up/locked
    /// button image object changes by state
    /// </summary>
    public virtual ButtonState State
    {
        get { return m_state; }
        set
        {
            // Repeated values and a dead container are ignored.
            if (value == m_state || !parentContainer.alive)
            {
                return;
            }

            //initialize
            m_state = value;
            // The state is already stored at this point, so if either the Up or Down prefab is
            // missing, the state changes but the label and background stay as they were.
            if (BackgroundPrefabUp == null || BackgroundPrefabDown == null)
            {
                return;
            }

            GameObject newImage = null;
            if (value == ButtonState.Down)
            {
                newImage = BackgroundPrefabDown;
            }
            if (value == ButtonState.Up)
            {
                newImage = BackgroundPrefabUp;
            }
            // Locked with no locked prefab leaves newImage null, so the old background stays.
            if (value == ButtonState.Locked)
            {
                newImage = BackgroundPrefabLocked;
            }
            // The label is gray when locked; otherwise it uses the custom colour if one is chosen,
            // else StringColor. For example, a string "Cost {0}" with parameters [50] becomes
            // "Cost 50".
            if (StringID >= 0)
            {
                //translate
                string s = Strings.Get(StringID);
                //initialize embedded parameters
                if (FormatStringParameters.Count > 0)
                {
                    s = string.Format(s, FormatStringParameters.ToArray());
                }
                SetButtonName(s, FontType.Big, (value == ButtonState.Locked) ? Color.gray : ((_customStringColor != CustomColor.None) ? Const.SelectCustomColor(_customStringColor) : StringColor));
            }
            if (newImage != null)
            {
                // The previous background is returned before the new one is fetched.
                if (background != null)
                {
                    background.ReturnToPool();
                }

                background = ObjectPool.Get(newImage);
                if (background.Image != null)
                {
                    // For example, ButtonSize 100x40 under a lossyScale of 0.5 gives 50x20.
                    Vector2 scaledSize = ButtonSize;
                    scaledSize.Scale(myTransform.lossyScale);

                    if (_beforeScale == false)
                    {
                        background.Image.SetImageSize(scaledSize);
                    }
                    else
                    {
                        background.Image.SetImageSize(ButtonSize);
                        _beforeScale = false;
                    }
                }
                background.WakeUp(myTransform);
            }
        }
    }

    /// <summary>
    /// Substring (on the right side from the button)
    /// </summary>
    protected string SubString
    {
        get
        {
            return buttonSubString.Mesh.text;
        }
        set
        {
            // The first assignment creates the text at subStringOffset with _defaultAlign, the
            // small font and _substringScale; later ones only update colour, layer and text.
            if (buttonSubString == null)
            {
                buttonSubString = Strings.Create(value, parentContainer.myTransform, subStringOffset, _defaultAlign, VerticalAlign.Center, FontType.Small, _substringScale);
                buttonSubString.Mesh.color = SubStringColor;
                buttonSubString.DrawLayer = SpriteLayer.l18_Hud;
                buttonSubString.Commit();
            }
            else
            {
                buttonSubString.Mesh.color = SubStringColor;
                buttonSubString.DrawLayer = SpriteLayer.l18_Hud;
                buttonSubString.SetText(value);
            }
        }
    }
 
    /// <summary>
    /// -999999 marks that no number has been shown yet; Hibernate resets it.
    /// </summary>
    private int buttonSubStringDigital = -999999;

    /// <summary>
    /// Substring (as number)
    /// </summary>
    public int SubStringDigital
    {
        get { return buttonSubStringDigital; }
        set
        {
            // Equal values skip the text rebuild.
            if (value == buttonSubStringDigital)
            {
                return;
            }

            buttonSubStringDigital = value;
            SubString = buttonSubStringDigital.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Receives and sets button's properties, before adding it on the scene
    /// </summary>
    public override void Init_DontCallMeManually()
    {
        gameObject.layer = 8;
        if (BackgroundPrefabUp != null)
        {
            // The Up image is fetched only to read its size and is then returned; that size is
            // used only when ButtonSize was left at zero.
            Container upperImage = ObjectPool.Get(BackgroundPrefabUp);
            Vector2 size = new Vector2(upperImage.Image.width, upperImage.Image.height);
            if ((size != Vector2.zero) && (ButtonSize == Vector2.zero))
            {
                ButtonSize = size;
            }
            upperImage.ReturnToPool();
        }
        // Falls back to 60x60 when neither the inspector nor the Up image gives a size.
        if (ButtonSize == Vector2.zero)
        {
            ButtonSize = new Vector2(60, 60);
        }
        // A 60x60 button with a 20-unit line height gives an offset of (30, -20).
        subStringOffset = new Vector2(ButtonSize.x / 2.0f, -ButtonSize.y / 2.0f + Strings.GetLineHeight() / 2.0f);
    }

    /// <summary>
    /// Creates box collider for button, sets position, icon and color.
    /// </summary>
    public override void WakeUp_DontCallMeManually()
    {
        _beforeScale = true;
        // The collider is added once, with zero depth, and keeps the size from that first wake-up.
        if(gameObject.GetComponent<BoxCollider>() == null)
        {
            gameObject.AddComponent<BoxCollider>();
            ((BoxCollider)collider).center = Vector3.zero;
            ((BoxCollider)collider).size = new Vector3(ButtonSize.x, ButtonSize.y, 0.0f);            
        }

        // Floors each axis, so x 10.7 becomes 10 and y -3.2 becomes -4, and puts the button at z =
        // -2.
        myTransform.position = new Vector3(Mathf.Floor(myTransform.position.x), Mathf.Floor(myTransform.position.y), -2); //rounding pixel-per-pixel
        if (IconImageObject != null)
        {
            SetIcon(IconImageObject);
        }
        // Because Hibernate leaves m_state at Down, this always runs the setter, creating the
        // label and background before PostWakeUp.
        State = ButtonState.Up;
        PostWakeUp();
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (buttonIcon != null)
        {
            buttonIcon.ReturnToPool();
            buttonIcon = null;
        }

        if (buttonName != null)
        {
            buttonName.ReturnToPool();
            buttonName = null;
        }

        if (buttonSubString != null)
        {
            buttonSubString.ReturnToPool();
            buttonSubString = null;
            buttonSubStringDigital = -999999;
        }

        if (background != null)
        {
            background.ReturnToPool();
            background = null;
        }

        // Resetting to Down lets the next wake-up's switch to Up rebuild the pieces released
        // above.
        m_state = ButtonState.Down;
    }

    public void OnTouchUp()
    {
        if (Locked)
        {
            return;
        }

        // Any touch on an unlocked button clears the parent menu's focus-lost flag, even when the
        // press is later rejected.
        if (parentMenu != null)
        {
            parentMenu.FocusLost = false;
        }

        Released();
    }

    public void OnTouchCancel()
    {
        if (Locked)
        {
            return;
        }
        if (parentMenu != null)
        {
            parentMenu.FocusLost = false;
        }
        Canceled();
    }

    public void OnTouchDown()
    {
        if (Locked)
        {
            return;
        }

        if (parentMenu != null)
        {
            parentMenu.FocusLost = false;
        }
        Pressed();
    }

    public void OnTouchDrag(TouchEventArgs eventArgs)
    {
        if (Locked)
        {
            return;
        }
        // Dragging only keeps the menu focused; it does not change the state.
        if (parentMenu != null)
        {
            parentMenu.FocusLost = false;
        }
    }

    /// <summary>
    /// Overridable function that called when frame just started - to not call Unity's function that not called =(
    /// </summary>
    protected virtual void PostWakeUp()
    {
    }

    /// <summary>
    /// Occurs when touch begin over <b>this</b> object
    /// </summary>
    protected virtual void Pressed()
    {
        // While a blocking menu is open, only buttons of the topmost blocking menu respond; names
        // are compared ignoring case, as in Released.
        if (IsAffectingByBlokingMenus && myGUI.IsAnyBlockingMenuActive)
        {
            if (parentMenu.ParentContainer.Prefab.name.ToLower() !=  myGUI.HighestBlockingMenuName.ToLower())
            {
                return;
            }
            
        }

        // A locked state or globally disabled buttons skip both the visual change and the click
        // sound.
        if (State != ButtonState.Locked && !AreButtonsDisabled)
        {
            State = ButtonState.Down;
            SoundManager.instance.fx.Play(SoundTrack.button_click);
        }
    }

    /// <summary>
    /// Occurs when touch ends over <b>this</b> object
    /// Fires Action()
    /// </summary>
    protected virtual void Released()
    {
        if (IsAffectingByBlokingMenus && myGUI.IsAnyBlockingMenuActive)
        {
            if (parentMenu.ParentContainer.Prefab.name.ToLower() != myGUI.HighestBlockingMenuName.ToLower())
            {
                return;
            }
        }

        // Action runs on any accepted release, with no prior press required. The state is set to
        // Up and the tracking event, if any, is logged first.
        if (State != ButtonState.Locked && !AreButtonsDisabled)
        {
            State = ButtonState.Up;
            if (FlurryEvent != FlurryEvents.Empty)
                GlobalStats.Log(FlurryEvent);
            Action();
        }
    }

    /// <summary>
    /// Sets this button Up even if PointerUp wasn't called
    /// </summary>
    protected virtual void Canceled()
    {
        if (IsAffectingByBlokingMenus && myGUI.IsAnyBlockingMenuActive)
        {
            if (parentMenu.ParentContainer.Prefab.name.ToLower() != myGUI.HighestBlockingMenuName.ToLower())
            {
                return;
            }
        }

        // Does not check AreButtonsDisabled, so a cancelled touch still restores Up.
        if (State != ButtonState.Locked)
        {
            State = ButtonState.Up;
        }
    }

    protected void SetButtonName(string str, FontType fontType)
    {
        // Uses StringColor even while the button is locked or a custom colour is set.
        SetButtonName(str, fontType, StringColor);
    }

    protected void SetSubstringColor(Color color)
    {
        // Does nothing before the substring exists.
        if (buttonSubString != null && buttonSubString.Mesh != null)
        {
            buttonSubString.Mesh.color = color;
            buttonSubString.Mesh.Commit();
        }
    }

    /// <summary>
    /// sets HorizontalAlign.Right by Default
    /// </summary>
    protected HorizontalAlign _defaultAlign = HorizontalAlign.Right;

    /// <summary>
    /// Inactivates button
    /// </summary>
    public void LockButton()
    {
        Locked = true;
    }

    /// <summary>
    /// Activates button
    /// </summary>
    public void UnlockButton()
    {
        Locked = false;
    }

    /// <summary>
    /// Sets alpha for icon&strings
    /// </summary>
    /// <param name="alpha"/>
    public void SetAlpha(float alpha)
    {
        // Only alpha changes: each part keeps its RGB, and the background is not touched.
        if (buttonIcon != null)
        {
            Color clrIcon = buttonIcon.ImageObject.ImageColor;
            clrIcon.a = alpha;
            buttonIcon.ImageObject.SetColor(clrIcon);
        }

        if (buttonName != null)
        {
            Color clrName = buttonName.Mesh.color;
            clrName.a = alpha;
            buttonName.Mesh.color = clrName;
            buttonName.Mesh.Commit();
        }

        if (buttonSubString != null)
        {
            Color clrName = buttonSubString.Mesh.color;
            clrName.a = alpha;
            buttonSubString.Mesh.color = clrName;
            buttonSubString.Mesh.Commit();
        }        
    }

    /// <summary>
    /// Sets a parent menu component
    /// </summary>
    /// <param name="parent"/>
    public void SetParentMenu(MenuBase parent)
    {
        parentMenu = parent;
    }
    
    public void SetIcon(GameObject icon)
    {
        // The old icon is returned before the new one is placed at IconLocalPoition.
        if (buttonIcon != null)
        {
            buttonIcon.ReturnToPool();
        }

        buttonIcon = ObjectPool.Get(icon);
        buttonIcon.WakeUp(myTransform, IconLocalPoition);
    }

    /// <summary>
    /// Sets button name
    /// </summary>
    /// <param name="str"/>
    /// <param name="fontType"/>
    /// <param name="color"/>
    public void SetButtonName(string str, FontType fontType, Color color)
    {
        SetButtonName(str, fontType, color, StringScale);
    }

    public void SetButtonName(string str, FontType fontType, Color color, float scale)
    {
        if (buttonName == null)
        {
            // The label is created at the container, then reparented to this button and drawn on
            // the menu text layer.
            buttonName = Strings.Create(str, parentContainer.myTransform, Vector3.zero, HorizontalAlign.Center, VerticalAlign.Center, fontType, scale);
            buttonName.transform.parent = this.transform;
            buttonName.Mesh.color = color;
            buttonName.DrawLayer = SpriteLayer.l30_MenuText;
            buttonName.Commit();
        }
        else
        {
            buttonName.DrawLayer = SpriteLayer.l30_MenuText;
            // fontType is not passed here, so it only takes effect when the label is first
            // created.
            buttonName.SetTextProperties(str, parentContainer.myTransform, Vector3.zero, HorizontalAlign.Center, VerticalAlign.Center, scale);
            buttonName.Mesh.color = color;
            buttonName.Mesh.Commit();
        }
    }

    /// <summary>
    /// Expand embedded formated arguments
    /// </summary>
    public void UpdateFormattedText()
    {
        // Repeats the state setter's label logic for the current state, so changed
        // FormatStringParameters appear without a state change.
        if (StringID >= 0)
        {
            //translate
            string s = Strings.Get(StringID);
            //initialize embedded parameters
            if (FormatStringParameters.Count > 0)
            {
                s = string.Format(s, FormatStringParameters.ToArray());
            }
                SetButtonName(s, FontType.Big, (State == ButtonState.Locked)?Color.gray:((_customStringColor != CustomColor.None) ? Const.SelectCustomColor(_customStringColor) : StringColor));
        }
    }
}
