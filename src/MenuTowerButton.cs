/*
 * Represents one round menu button that hits by distance from its center and shows its state with
 * a LED frame, a highlight frame and a white or gray image. Optional child objects, found by name
 * once in Init, hold the LED, the highlight and the label, money and tech texts; any of them may
 * be absent, and every setter then does nothing for it. A pooled background is attached when the
 * button wakes and is returned, together with the image, when it hibernates.
 */
using System.Globalization;
using UnityEngine;

public class MenuTowerButton : ContainerComponent
{
    public bool GotTextBlock;
	/// <summary>
	/// Label offset used when the button is in the lower part of the screen; in the upper part the
	/// y value is negated.
	/// </summary>
	public Vector2 DefaultTextPosition = new Vector2(80.0f ,100.0f);
	public GameObject[] imagePrefabs;
	public bool NeedScale;
    public GameObject Background;
    public Vector3 BackgroundSize;
    public float radius = 50.0f;
	/// <summary>
	/// Backing field of Locked; setting it directly skips the LED and image updates.
	/// </summary>
	public bool locked = true;
    public Vector3 BackgroundOffset = Vector3.zero;
    public SpriteLayer BackgroundLayer = SpriteLayer.l30_MenuText;

	private ImageObjectAnimated led = null;
	private ImageObjectAnimated highlight = null;
	private TextBox text = null;
	private Container image = null;
    private Container _background = null;
	private TextBox _moneyBox = null;
	private TextBox _techBox = null;
	/// <summary>
	/// Whether the last Touch call found the finger inside radius; Locked reads it to choose a
	/// blinking or a steady LED.
	/// </summary>
	private bool _touched = false;

	public override void Init_DontCallMeManually()
	{
		Transform trans = myTransform.Find("Led");
		if (trans != null)
		{
			led = trans.GetComponent<ImageObjectAnimated>();
			led.DefaultFrame = (int)MenuTowerButtonLedStates.RedActive;
		}
		trans = myTransform.Find("Highlight");
		if (trans != null)
		{
			highlight = trans.GetComponent<ImageObjectAnimated>();
			highlight.DefaultFrame = (int)MenuHighlightMode.Idle;
		}
		trans = myTransform.Find("Text");
		if (trans != null)
		{
			text = trans.GetComponent<TextBox>();
		}
		trans = myTransform.Find("TextMoney");
		if (trans != null)
		{
			_moneyBox = trans.GetComponent<TextBox>();
		}
		trans = myTransform.Find("TextTech");
		if (trans != null)
		{
			_techBox = trans.GetComponent<TextBox>();
		}
	}
    public override void WakeUp_DontCallMeManually()
    {
        // The background is created only once; it is reused until Hibernate returns it to the
        // pool.
        if (_background == null)
        {
			_background = ObjectPool.Get(Background);
			_background.Image.ImageLayer = BackgroundLayer;
			_background.Image.SetImageSize(BackgroundSize);
            _background.WakeUp(myTransform, BackgroundOffset);
        }

        if (GotTextBlock)
        {
            if (text != null)
            {
                float upBorder = 0.45f;
                float yOfScreenPosition = CameraGUI.Get().WorldToViewportPoint(myTransform.position).y;
                // Below 0.45 viewport height the label goes above the button, otherwise below it,
                // so it stays on screen.
                if (yOfScreenPosition < upBorder)
                {
                    text.transform.localPosition = DefaultTextPosition;
                }
                else
                {
                    text.transform.localPosition = new Vector3(DefaultTextPosition.x, -DefaultTextPosition.y);
                }                
            }
        }
    }
	public override void Hibernate_DontCallMeManually()
	{
		HideImage();
        if (_background != null)
        {
            _background.ReturnToPool();
            _background = null;
        }
	}

	public void SetLedState(MenuTowerButtonLedStates state)
	{
		if (led != null)
		{
			led.SetFrame((int)state);
		}
	}
	public void SetHighlightState(bool state)
	{
		if (highlight != null)
		{
			if (state)
			{
                highlight.SetFrame((int)MenuHighlightMode.Blink);
			}
			else
			{
				highlight.SetFrame((int)MenuHighlightMode.Idle);
			}
		}
	}

	public void SetText(string theText)
	{
		if (text != null && text.Text != theText)
		{
			text.Text = theText;
			text.TextColor = Const.yellow;
            text.UpdateText();
		}
	}

	public void SetCosts(float money, float tech)
	{
		if (_moneyBox != null)
		{
			_moneyBox.StringID = -1;
			// A money value of zero or less clears the text instead of showing "$0".
			if (money > 0)
			{
				_moneyBox.Text = "$" + ((int)money).ToString(CultureInfo.InvariantCulture);
				// An exact amount is enough, as in UpdateCosts.
				_moneyBox.TextColor = (GamePlay.Money >= money) ? Const.green : Const.red;
			}
			else
			{
				_moneyBox.Text = string.Empty;
			}
			_moneyBox.UpdateText();
		}
		if (_techBox != null)
		{
			_techBox.StringID = -1;
			// The tech amount is shown with its prefix character and coloured by comparing it to
			// GamePlay.Tech; a value of zero or less clears it.
			if (tech > 0)
			{
				_techBox.Text = "}" + ((int)tech).ToString(CultureInfo.InvariantCulture);
				_techBox.TextColor = (GamePlay.Tech >= tech) ? Const.green : Const.red;
			}
			else
			{
				_techBox.Text = string.Empty;
			}
			_techBox.UpdateText();
		}
	}
	/// <summary>
	/// Recolours the existing cost texts only; the amounts stay as set by SetCosts.
	/// </summary>
	public void UpdateCosts(bool gotMoney, bool gotTech)
	{
		if (_moneyBox != null)
		{
			_moneyBox.TextColor = gotMoney ? Const.green : Const.red;
			_moneyBox.UpdateText();
		}
		if (_techBox != null)
		{
			_techBox.TextColor = gotTech ? Const.green : Const.red;
			_techBox.UpdateText();
		}
	}

	/// <summary>
	/// Replaces any current image; frame must be a valid index into imagePrefabs.
	/// </summary>
	public void ShowImage(int frame)
	{
		HideImage();
		image = ObjectPool.Get(imagePrefabs[frame]);
		image.WakeUp(myTransform, imagePrefabs[frame].transform.position);
		if (NeedScale)
		{
			// Shrinks the image to 70% of its UV size; for example, 100 by 60 becomes 70 by 42.
			image.ImageObject.SetImageSize(new Vector2(image.ImageObject.UvCoordinates.width * 0.7f, image.ImageObject.UvCoordinates.height * 0.7f));
		}
	}
	public void HideImage()
	{
		if (image != null)
		{
			image.ReturnToPool();
			image = null;
		}
	}

    public bool Touch(Vector2 position)
    {
        // Both points are brought to viewport space, the button through the GUI camera and the
        // finger by dividing by the screen size, then scaled by Const.ScreenSize, so radius is
        // measured in those units.
        Vector2 posV2 = new Vector2(myTransform.position.x, myTransform.position.y);
        Camera cam = CameraGUI.Get();
		Vector3 screenPos1 = cam.WorldToViewportPoint(posV2);
		Vector2 screenPos2 = new Vector2(position.x / Screen.width, position.y / Screen.height);
		screenPos1.Scale(Const.ScreenSize);
		screenPos2.Scale(Const.ScreenSize);
		if (Vector2.Distance(screenPos1, screenPos2) > radius)
        {
            SetHighlightState(false);
            SetLedState(Locked ? MenuTowerButtonLedStates.RedActive : MenuTowerButtonLedStates.Idle); 
            _touched = false;
            return false;
        }
        SetHighlightState(true);
        SetLedState(Locked ? MenuTowerButtonLedStates.RedActiveBlink : MenuTowerButtonLedStates.IdleActiveBlink);
        _touched = true;
        return true;
    }

	/// <summary>
	/// Setting the value also updates the LED and dims or brightens the image, taking into account
	/// whether the button is under the finger.
	/// </summary>
	public bool Locked
	{
		get { return locked; }
		set
		{
			locked = value;
			if (locked)
			{
                SetImageHighlightState(false);
                SetLedState(MenuTowerButtonLedStates.WhiteInactive);
			}
			else
			{
                SetImageHighlightState(true);
				if (_touched)
				{
					SetLedState(locked ? MenuTowerButtonLedStates.RedActiveBlink : MenuTowerButtonLedStates.IdleActiveBlink);
				}
				else
				{
					SetLedState(MenuTowerButtonLedStates.YellowActive);
				}
			}
		}
	}
	private void SetImageHighlightState(bool state)
	{
		if (image != null && image.ImageObject != null)
		{
			if (state)
			{
				image.ImageObject.SetColor(Color.white);
			}
			else
			{
				image.ImageObject.SetColor(Color.gray);
			}
		}
	}
}
