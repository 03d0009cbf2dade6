/*
 * Shows one pooled text component, optionally over a pooled background, inside a container that
 * its owner wakes and hibernates. The text is kept either as a string id or as raw text plus
 * string parameters, so UpdateText can rebuild it after WakeUp or a language change. The SetText
 * overloads fill that state and draw at once. The text component exists only while awake, and the
 * alpha, blink and fade members act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TextBox : ContainerComponent, IBlinkable, IFadeable, IAlphaChangable
{
	private const int GameObjectLayer = 8;
	
    public int StringID = -1;
    public string Text;
    public Color TextColor = Color.white;
    public FontType TextFont;
    public HorizontalAlign HorizontalAlign = HorizontalAlign.Center;
    public VerticalAlign VerticalAlign = VerticalAlign.Center;
	public Vector2 AnchorOffset = new Vector2(5, 15);
	public float Height
	{
		// This is valid only while awake, because _text is null after hibernation.
		get { return _text.Height; }
	}
	
    /// <summary>
    /// Format arguments are kept as strings so the text can be rebuilt later.
    /// </summary>
    public List<string> TextParamList = new List<string>();

	public GameObject Background;
    private Container _background;

	public Vector2 Size;

    [SerializeField]
	private float _scale = 1.0f;
    public bool SmoothTextAppear;

    public override void  Init_DontCallMeManually()
    {
		gameObject.layer = GameObjectLayer;
    }
   
    public override void Hibernate_DontCallMeManually()
    {
        // Pooled parts are returned and the references dropped, so WakeUp creates new ones.
        if (_background != null)
        {
            _background.ReturnToPool();
            _background = null;
        }
        if (_text != null)
        {
            _text.ReturnToPool();
            _text = null;
        }
    }

    public override void WakeUp_DontCallMeManually()
    {
        if (Background != null)
        {
            _background = ObjectPool.Get(Background);
            // The background is sized from Size before it wakes under this transform.
            _background.Image.SetImageSize(Size);
            _background.WakeUp(transform);
        }
        UpdateText();
    }

    public void SetText(string theText, params object[] textParams)
    {
        string theString = theText;
        if (textParams != null && textParams.Length > 0)
            theString = string.Format(theString, textParams);
        // _text must already exist, so this works only after WakeUp.
        _text.SetText(theString);
        // -1 marks raw text, so UpdateText will not replace it with a localized string.
        StringID = -1;
        Text = theText;
        TextParamList.Clear();
        if (textParams != null && textParams.Length > 0)
            TextParamList.AddRange(textParams.Select(p => Convert.ToString(p)));
    }
    
    public void SetText(int stringId, params object[] textParams)
	{        
        StringID = stringId;
        string theString = Strings.Get(stringId);
        if(textParams != null && textParams.Length > 0)
            theString = string.Format(theString, textParams);
        _text.SetText(theString);
        // Text keeps the unformatted template, and UpdateText reapplies the arguments from
        // TextParamList.
        Text = Strings.Get(stringId);
        TextParamList.Clear();
        if (textParams != null && textParams.Length > 0)
            TextParamList.AddRange(textParams.Select(p => Convert.ToString(p)));
    }

    public void UpdateText()
    {
        // The id is read again so that a changed language shows, and empty raw text becomes a
        // single space.
        if (StringID != -1)
        {
            Text = Strings.Get(StringID);
        }
        else if(string.IsNullOrEmpty(Text))
        {
            Text = " ";
        }

        // An existing component is reused instead of another being taken from the pool.
        if (_text == null)
            _text = Strings.Create(Text, transform, AnchorOffset, HorizontalAlign, VerticalAlign, TextFont, _scale, TextParamList.Cast<object>().ToArray());
        else
            _text.SetTextProperties(Text, transform, AnchorOffset, HorizontalAlign, VerticalAlign, _scale, TextParamList.Cast<object>().ToArray());
        // Color and draw layer are set on every update, also for a reused component.
        _text.Mesh.color = TextColor;
        _text.DrawLayer = SpriteLayer.l30_MenuText;
        _text.Commit();
    }

    public void Clear()
    {
        StringID = -1;
        Text = " ";
        UpdateText();
    }

	public void SetAlpha(float alpha)
	{
        Color color = _text.Mesh.color;
        color.a = alpha;
		// The color is also stored in TextColor, so a later UpdateText keeps the alpha.
		TextColor = color;		
		_text.Mesh.color = color;
        _text.Commit();
	}

	public float CurrentAlpha
	{
        get { return _text.Mesh.color.a; }
	}

	#region Shortcuts

    private ToolkitTextComponent _text;

    public Blinker Blinker
	{
	    // Both shortcuts return null while hibernated, when no text component exists.
	    get { return _text != null ? _text.Blinker : null; }
	}

	public Fader Fader
	{
        get { return _text != null ? _text.Fader : null;}
	}

	#endregion
}
