/*
 * A pooled text label on a tk2d text mesh that follows an anchor transform on screen and can
 * expire, fade out, pulse in scale, blink between colours and drift. SetTextProperties sets the
 * text, alignment, anchor and scale. Each LateUpdate then counts down the lifetime, applies fade,
 * scale jump, blink and movement, commits the mesh and repositions it. The container calls Init
 * once to fetch the mesh, WakeUp to clear effect flags on reuse, and Hibernate to empty the text,
 * which makes LateUpdate skip the label.
 */
using System;
using UnityEngine;

public class ToolkitTextComponent : ContainerComponent, IBlinkable, IFadeable, IAlphaChangable
{
    /// <summary>
    /// Starting capacity given to the mesh in Init; SetText and SetTextProperties raise maxChars
    /// whenever longer text arrives.
    /// </summary>
    private const Int32 MaxChars = 10;
    /// <summary>
    /// The jump grows the scale to 1.2 over the first half of ScaleJumpTime (0.1 s) and shrinks it
    /// back to 1 over the second half.
    /// </summary>
    private const Single ScaleJumpValue = 1.2f;
    private const Single ScaleJumpTime = 0.2f;

    private Transform _anchor;
    private Vector2 _anchorOffset = Vector2.zero;
    private SpriteLayer _drawLayer;
    /// <summary>
    /// Z applied when positioning: -0.1 by default, 0.5 for the Over layer.
    /// </summary>
    private Single _drawLayerZ = -0.1f;

    /// <summary>
    /// Set in WakeUp, so the scale jump is timed from wake-up, not from when ScaleJump is set.
    /// </summary>
    private Single _jumpTimeStamp;

    private Boolean _isDying;
    private Single _lifeTime;

    private Boolean _isScaleJumping;
    private Boolean _isInvertedScaleJumping;

    private Boolean _isFading;
    private Single _fadeTime;
    private Single _initialFadeTime;

    private Boolean _isBlinking;
    private Boolean _isBlinkPhaseInverted;
    private Color _blinkColorStart = Color.white;
    private Color _blinkColorFinal = Color.white;
    private Single _blinkInterval;
    private Single _currentBlinkTime;

    private Fader _fader;
    private Blinker _blinker;

    #region Properties
    public Single Height
    {
        get { return Mesh.Height; }
    }

    public Fader Fader
    {
        // Created on first access; Update ticks the helper only after that.
        get { return _fader ?? (_fader = new Fader(this)); }
    }

    public Blinker Blinker
    {
        get { return _blinker ?? (_blinker = new Blinker(this)); }
    }

    public Single CurrentAlpha
    {
        get { return Mesh.color.a; }
    }

    public tk2dTextMesh Mesh { get; private set; }
    public Vector2 MoveSpeed { get; set; }

    public Single LifeTime
    {
        get { return _lifeTime; }
        set
        {
            // Non-positive values are ignored; a positive one starts the countdown, which only
            // WakeUp switches off.
            if (value <= 0)
                return;

            _lifeTime = value;
            _isDying = true;
        }
    }

    public Single FadeTime
    {
        get { return _fadeTime; }
        set
        {
            // Accepted only after a positive LifeTime, because fading begins once the remaining
            // lifetime falls to the fade time.
            if (value <= 0 || !_isDying)
                return;

            _isFading = true;
            _fadeTime = value;
            _initialFadeTime = _fadeTime;
        }
    }

    public Boolean ScaleJump
    {
        // The setter sets both flags; the getter reports true if either is set.
        get { return _isScaleJumping || _isInvertedScaleJumping; }
        set
        {
            _isScaleJumping = value;
            _isInvertedScaleJumping = value;
        }
    }

    public String Text
    {
        get { return Mesh.text; }
    }

    public SpriteLayer DrawLayer
    {
        get { return _drawLayer; }
        set
        {
            if (_drawLayer == value)
                return;

            _drawLayer = value;
            // Z is recomputed only when the layer actually changes.
            _drawLayerZ = -0.1f;
            if (_drawLayer == SpriteLayer.Over)
                _drawLayerZ = 0.5f;
        }
    }
    #endregion

    public void SetTextProperties(String textValue, 
                                  Transform anchor, Vector3 localPosition, 
                                  HorizontalAlign horizontalAlign, VerticalAlign verticalAlign,
                                  Single scale,
                                  params object[] textParams)
    {
        String text = textValue;
        // Formatting happens only when arguments are passed, so braces in plain text are kept as
        // they are.
        if (textParams != null && textParams.Length > 0)
            text = String.Format(text, textParams);

        if (Mesh.maxChars < text.Length)
            Mesh.maxChars = text.Length;

        Mesh.HorizontalAlign = horizontalAlign;
        Mesh.text = text;
        Mesh.anchor = CalculateTextAnchor(horizontalAlign, verticalAlign);

        _anchor = anchor;
        _anchorOffset = localPosition;
        myTransform.position = localPosition;

        Mesh.scale = new Vector3(scale, scale, scale);
        // Rebuilds the mesh so the new text, anchor and scale take effect at once.
        Mesh.Commit();
    }

    public void SetText(String text)
    {
        if (Mesh.maxChars < text.Length)
            Mesh.maxChars = text.Length;

        // No Commit here; the change appears at the next LateUpdate or an explicit Commit call.
        Mesh.text = text;
    }

    public void SetBlink(Color startColor, Color endColor, Single interval)
    {
        _isBlinking = true;
        _blinkColorStart = startColor;
        _blinkColorFinal = endColor;
        _blinkInterval = interval;
        _currentBlinkTime = 0;
        // Restarting at time zero in the forward phase makes each blink begin at the start colour.
        _isBlinkPhaseInverted = false;
    }

    public void StopBlink()
    {
        _isBlinking = false;
    }

    /// <summary>
    /// Changes only the alpha of both mesh colours and keeps their RGB.
    /// </summary>
    public void SetAlpha(Single alpha)
    {
        var color = Mesh.color;
        color.a = alpha;
        Mesh.color = color;

        color = Mesh.color2;
        color.a = alpha;
        Mesh.color2 = color;
    }

    public void Commit()
    {
        Mesh.Commit();
    }

    #region Unity Methods
    private void Update()
    {
        if (_blinker != null)
            _blinker.Update();
        if (_fader != null)
            _fader.Update();
    }

    private void LateUpdate()
    {
        // An empty text means the label is hibernated, so no effect, countdown or positioning
        // runs.
        if (Mesh.text == String.Empty)
            return;

        #region Common logic
        if (_isDying)
        {
            _lifeTime -= Time.deltaTime;
            if (_lifeTime <= 0)
            {
                // Once the lifetime runs out the label goes back to the pool and the rest of the
                // frame is skipped.
                ReturnToPool();
                return;
            }
        }

        // With LifeTime 3 and FadeTime 1, fading starts when 1 s remains; alpha then drops by
        // deltaTime/1 each frame, reaching about zero as the lifetime ends, and fading stops once
        // alpha is at or below zero.
        if (_isFading && _lifeTime - _initialFadeTime <= 0)
        {
            _fadeTime -= Time.deltaTime;
            var color = Mesh.color;
            if (color.a > 0)
                color.a -= Time.deltaTime/_initialFadeTime;
            else
                _isFading = false;
            Mesh.color = color;
        }

        if (_isScaleJumping)
        {
            var t = Time.time - _jumpTimeStamp;
            
            // With t = 0.05 the scale is lerped from 1 to 1.2 at 0.5, giving 1.1; with t = 0.15 it
            // is lerped back from 1.2 at 0.5, also 1.1. Past 0.2 s Lerp clamps, so the scale stays
            // at 1.
            if (t <= ScaleJumpTime/2f)
                Mesh.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one*ScaleJumpValue, t/(ScaleJumpTime/2f));
            else
                Mesh.transform.localScale = Vector3.Lerp(Vector3.one*ScaleJumpValue, Vector3.one, (t - ScaleJumpTime/2f)/(ScaleJumpTime/2f));
        }

        if (_isBlinking)
        {
            _currentBlinkTime += Time.deltaTime;
            // Time wraps at the interval and the phase flips, so the colour moves start to final,
            // then final to start. With interval 0.5 and time 0.6, time becomes 0.1, the phase
            // inverts and t = 0.8.
            if (_currentBlinkTime > _blinkInterval)
            {
                _currentBlinkTime = _currentBlinkTime % _blinkInterval;
                _isBlinkPhaseInverted = !_isBlinkPhaseInverted;
            }
            var t = _isBlinkPhaseInverted ? 1 - (_currentBlinkTime / _blinkInterval) : _currentBlinkTime / _blinkInterval;
            // Runs after the fade, so while blinking this colour replaces the faded alpha.
            Mesh.color = Color.Lerp(_blinkColorStart, _blinkColorFinal, t);
        }

        if (MoveSpeed != Vector2.zero)
            _anchorOffset += MoveSpeed*Time.deltaTime;

        Mesh.Commit();

        // Positioning runs every frame, so the label keeps following a moving anchor.
        SetPosition(_anchor, _anchorOffset);
        #endregion

    }
    #endregion
    #region Private

    private void SetPosition(Transform anchor, Vector3 anchorOffset)
    {
        if (anchor == null)
            return;

        Vector3 anchorInViewport = Vector3.zero;
        // For anchors on layers 8 or 9 the offset is used directly as the local position, with no
        // camera projection.
        if (anchor.gameObject.layer == 9 ||
            anchor.gameObject.layer == 8)
        {
            Mesh.transform.localPosition = new Vector3(anchorOffset.x, anchorOffset.y, _drawLayerZ);
            return;
        }
        else
            anchorInViewport = CameraGame.Get().WorldToViewportPoint(anchor.position);

        var anchorWorldPosition = CameraGUI.Get().ViewportToWorldPoint(anchorInViewport);
        anchorWorldPosition += anchorOffset;
        anchorWorldPosition.z = _drawLayerZ;

        Mesh.transform.position = anchorWorldPosition;
    }


    /// <summary>
    /// An unknown horizontal alignment falls back to MiddleCenter, and any vertical value other
    /// than Bottom or Center is treated as top.
    /// </summary>
    private TextAnchor CalculateTextAnchor(HorizontalAlign horizontal, VerticalAlign vertical)
    {
        if (horizontal == HorizontalAlign.Left)
        {
            if (vertical == VerticalAlign.Bottom)
                return TextAnchor.LowerLeft;
            if (vertical == VerticalAlign.Center)
                return TextAnchor.MiddleLeft;
            return TextAnchor.UpperLeft;
        }

        if (horizontal == HorizontalAlign.Center)
        {
            if (vertical == VerticalAlign.Bottom)
                return TextAnchor.LowerCenter;
            if (vertical == VerticalAlign.Center)
                return TextAnchor.MiddleCenter;
            return TextAnchor.UpperCenter;
        }

        if (horizontal == HorizontalAlign.Right)
        {
            if (vertical == VerticalAlign.Bottom)
                return TextAnchor.LowerRight;
            if (vertical == VerticalAlign.Center)
                return TextAnchor.MiddleRight;
            return TextAnchor.UpperRight;
        }

        return TextAnchor.MiddleCenter;
    }

    #endregion
    #region Container Component
    public override void Init_DontCallMeManually()
    {
        // Fetches the mesh once; every other member relies on Mesh being set here first.
        Mesh = GetComponent<tk2dTextMesh>();
        Mesh.maxChars = MaxChars;
        Mesh.Init();
    }

    /// <summary>
    /// Clears the effect flags and movement for reuse; colour, anchor and text are left as they
    /// were.
    /// </summary>
    public override void WakeUp_DontCallMeManually()
    {
        _jumpTimeStamp = Time.time;
        
        _isBlinkPhaseInverted = false;
        _isBlinking = false;

        _isScaleJumping = false;

        _isDying = false;
        _isFading = false;

        MoveSpeed = Vector2.zero;

        Mesh.Commit();
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Emptying the text makes LateUpdate skip this label until new text is set.
        Mesh.text = String.Empty;
        Mesh.Commit();
    }
    #endregion
}
