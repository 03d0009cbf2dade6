/*
 * Animates the hand's gripper: two arms, each made of a near and a far image joined by stretchable
 * vertical and horizontal strips, that open to fit the content and close again. SlideOut clamps
 * the requested size to a minimum, tweens the far images outward and the near images apart, and
 * turns the moving part's gears. SlideIn tweens every image back to its default offset. While
 * _fixed is false, Update stretches the strips every frame to reach the moving images, and each
 * tween's completion raises SlidedOut or SlidedIn and sets _fixed again. FadeInBackground builds a
 * background sized to the current opening, and Socket reports its position for RobotHand to place
 * content there.
 */
using UnityEngine;
using System;
using System.Collections;

public class RobotHandContentHolderPart : ContainerComponent, IRobotSlider, ISocketHolder
{

    [SerializeField]
    private GameObject _resizableVerticalImagePrefab;
    [SerializeField]
    private GameObject _resizableHorizontalImagePrefab;
    [SerializeField]
    private GameObject _nearImagePrefab;
    [SerializeField]
    private GameObject _farImagePrefab;
    [SerializeField]
    private GameObject _contentBackgroundImagePrefab;


    /// <summary>
    /// True while no slide is running; while it is true, Update skips the strip resizing.
    /// </summary>
    private bool _fixed;
    private bool _isLeft;
    private Transform _socket;
    
    private Container _topResizableVerticalImage;
    private Container _bottomResizableVerticalImage;

    private Container _topResizableHorizontalImage;
    private Container _bottomResizableHorizontalImage;
    
    private Container _topNearImage;
    private Container _topFarImage;
    private Container _bottomNearImage;
    private Container _bottomFarImage;
    
    private Container _contentBackgroundImage;

    private float _slideTime = 1f;
    /// <summary>
    /// The size the arms are opening to, never below _minContentBackgroundSize on either axis.
    /// </summary>
    private Vector2 _targetSize = _minContentBackgroundSize;

    private static readonly float _heightDefaultOffset = 28f*RobotHand.IPhoneMultiplier;
    private static readonly float _nearWidthDefaultOffset = -19f*RobotHand.IPhoneMultiplier;
    private static readonly float _farWidthDefaultOffset = 44f*RobotHand.IPhoneMultiplier;
    private static readonly float _farHeightOffset = 5f*RobotHand.IPhoneMultiplier;

    private static readonly float _verticalResizableOffset = -21f*RobotHand.IPhoneMultiplier;
    private static readonly float _horizontalResizableOffset = 5f*RobotHand.IPhoneMultiplier;
    private static readonly float _resizableLength = 30f*RobotHand.IPhoneMultiplier;

    private static float _gearRotationSpeed = 3.6f;

    private static readonly Vector3 _contentSocketOffset = new Vector3(5f, 0f, 0f)*RobotHand.IPhoneMultiplier;

    /// <summary>
    /// 51 by 51, or about 30.09 on each side on the iPhone build.
    /// </summary>
    private static readonly Vector2 _minContentBackgroundSize = new Vector2(51f, 51f)*RobotHand.IPhoneMultiplier;
    
    public event EventHandler<EventArgs> SlidedOut;
    public event EventHandler<EventArgs> SlidedIn;

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public ISocketHolder Anchor { get; set; }

    public bool IsLeft
    {
        get
        {
            return _isLeft;
        }
        set
        {
            _isLeft = value;
        }
    }

    public Transform Socket
    {
        get
        {
            if (_socket == null)
            {
                _socket = ObjectPool.GetDummy();
            }

            // Needs the background that WakeUpBackground creates; the shared dummy is moved onto
            // it on every read.
            _socket.position = _contentBackgroundImage.myTransform.position;

            return _socket;
        }
    }

    public GameObject ContentBackgroundPrefab
    {
        get
        {
            return _contentBackgroundImagePrefab;
        }

        set
        {
            // A null assignment is ignored, so the prefab set in the inspector stays in place.
            if (value != null)
            {
                _contentBackgroundImagePrefab = value;
            }
            
        }
    }

    public override void Init_DontCallMeManually()
    {
        // Both arms are built from the same prefabs. Each far image is woken on its near image's
        // transform, and the horizontal strips are woken there too. The bottom arm mirrors the top
        // one: its near image sits at -_heightDefaultOffset, and both the bottom near image and
        // its horizontal strip are turned 180 degrees about X.
        _targetSize = _minContentBackgroundSize;
        
        _topNearImage = ObjectPool.Get(_nearImagePrefab);
        _topNearImage.WakeUp(myTransform, new Vector3(_nearWidthDefaultOffset, _heightDefaultOffset, 0f));
        
        _topFarImage = ObjectPool.Get(_farImagePrefab);
        _topFarImage.WakeUp(_topNearImage.myTransform, new Vector3(_farWidthDefaultOffset, _farHeightOffset, 0f));
        
        _topResizableVerticalImage = ObjectPool.Get(_resizableVerticalImagePrefab);
        _topResizableVerticalImage.WakeUp(myTransform);
        if (_isLeft)
        {
            _topResizableVerticalImage.myTransform.localEulerAngles = new Vector3(0, 0, 180);
        }
        
        _topResizableHorizontalImage = ObjectPool.Get(_resizableHorizontalImagePrefab);
        _topResizableHorizontalImage.WakeUp(_topNearImage.myTransform);

        _bottomNearImage = ObjectPool.Get(_nearImagePrefab);
        _bottomNearImage.WakeUp(myTransform, new Vector3(_nearWidthDefaultOffset, -_heightDefaultOffset, 0f));
        
        _bottomFarImage = ObjectPool.Get(_farImagePrefab);
        _bottomFarImage.WakeUp(_bottomNearImage.myTransform, new Vector3(_farWidthDefaultOffset, _farHeightOffset, 0f));
        
        _bottomResizableVerticalImage = ObjectPool.Get(_resizableVerticalImagePrefab);
        _bottomResizableVerticalImage.WakeUp(myTransform);
        if (_isLeft)
        {
            _bottomResizableVerticalImage.myTransform.localEulerAngles = new Vector3(0, 0, 180);
        }
        
        _bottomResizableHorizontalImage = ObjectPool.Get(_resizableHorizontalImagePrefab);
        _bottomResizableHorizontalImage.WakeUp(_bottomNearImage.myTransform);
        _bottomResizableHorizontalImage.myTransform.localEulerAngles = new Vector3(180, 0, 0);
        
        _bottomNearImage.myTransform.localEulerAngles = new Vector3(180, 0, 0);
    }

    public override void WakeUp_DontCallMeManually()
    {
        // Nothing is resized until a slide starts.
        _fixed = true;
    }

    public override void Hibernate_DontCallMeManually()
    {
    }

    public void SlideOut(float slideTime, Vector2 targetSize)
    {
        _slideTime = slideTime;
        _fixed = false;
        // Example without the iPhone multiplier: a target of (30, 100) is clamped to (51, 100), so
        // only the height grows, by 49. The default ContentSize of 51 by 51 gives no growth at
        // all.
        _targetSize.x = Mathf.Max(_minContentBackgroundSize.x, targetSize.x);
        _targetSize.y = Mathf.Max(_minContentBackgroundSize.y, targetSize.y);
        BeginSlideOutAnimation();
    }

    public void SlideIn(float slideTime)
    {
        _slideTime = slideTime;
        _fixed = false;
        _targetSize = _minContentBackgroundSize;
        BeginSlideInAnimation();
    }

    public void FadeInBackground(float time)
    {
        // Any old background is returned to the pool, and a new one is built to fit the arms'
        // current opening before it fades from 0 to 1.
        WakeUpBackground();
        _contentBackgroundImage.Image.Fader.Fade(0f, 0);
        _contentBackgroundImage.Image.Fader.Fade(1f, time);
    }

    public void FadeOutBackground(float time)
    {
        // The background stays in place at alpha 0; the next FadeInBackground replaces it.
        _contentBackgroundImage.Image.Fader.Fade(0f, time);
    }

    private void WakeUpBackground()
    {
        if (_contentBackgroundImage != null)
        {
            _contentBackgroundImage.ReturnToPool();
        }

        _contentBackgroundImage = ObjectPool.Get(_contentBackgroundImagePrefab);
        _contentBackgroundImage.myTransform.localScale = Vector3.one;
        
        _contentBackgroundImage.Image.SetImageSize(_minContentBackgroundSize);
        
        // The background is centred halfway between the near and far images' local x. Example
        // without the multiplier: near at -19 and far at 93 give x = 37, or 42 after the socket
        // offset.
        float xPosition = _topNearImage.myTransform.localPosition.x + (_topFarImage.myTransform.localPosition.x - _topNearImage.myTransform.localPosition.x)/2;
        // Only growth beyond the resting pose counts, floored to whole units. The height offset is
        // doubled because each near image moves half the height growth. Example: far at 93 gives
        // width 51 + 49 = 100, and near at 52 gives height 51 + 48 = 99.
        float widthOffset = Mathf.Max(0, _topFarImage.myTransform.localPosition.x - _farWidthDefaultOffset);
        float  heightOffset = Mathf.Max(0, _topNearImage.myTransform.localPosition.y - _heightDefaultOffset);
        widthOffset = Mathf.Floor(widthOffset);
        heightOffset = Mathf.Floor(heightOffset)*2;

        if (widthOffset > 0 || heightOffset > 0)
        {
            Vector2 newSize = new Vector2( _minContentBackgroundSize.x + widthOffset , _minContentBackgroundSize.y + heightOffset);
            _contentBackgroundImage.Image.SetImageSize(newSize);
        }
        
        _contentBackgroundImage.WakeUp(myTransform, new Vector3(xPosition, 0, 0) + _contentSocketOffset);
        // A right-hand background turns 180 degrees about Y, like the parts RobotHand mirrors.
        if (!_isLeft)
        {
            _contentBackgroundImage.myTransform.localEulerAngles = new Vector3(0, -180, 0);
        }
    }

    private void BeginSlideOutAnimation()
    {
        // Only growth is animated. With no growth on either axis, no tween starts and the slide
        // is over at once. Each running tween calls OnSlidedOut, so listeners can hear it up to
        // four times.
        Vector2 offset = _targetSize - _minContentBackgroundSize;
        if (offset.x <= 0 && offset.y <= 0)
        {
            OnSlidedOut();
        }
        if (offset.x > 0)
        {
            // The far images move out by the whole width growth.
            float x = _topFarImage.myTransform.localPosition.x + offset.x;
            Vector3 targetPosition = new Vector3(x, _topFarImage.myTransform.localPosition.y, 0f);
            StartSliding(_topFarImage.myGameObject, targetPosition, _slideTime, "OnSlidedOut");
            StartSliding(_bottomFarImage.myGameObject, targetPosition, _slideTime, "OnSlidedOut");
        }

        if (offset.y > 0)
        {
            // Each near image moves by half the height growth, floored, so the arms open evenly.
            // Example: a height growth of 49 moves the top near image up 24 and the bottom one
            // down 24, and the gears turn 49 * 3.6 = 176.4 degrees in opposite directions.
            float y = _topNearImage.myTransform.localPosition.y + Mathf.Floor(offset.y/2);
            Vector3 targetPosition = new Vector3(_topNearImage.myTransform.localPosition.x, y, 0f);
            StartSliding(_topNearImage.myGameObject, targetPosition, _slideTime, "OnSlidedOut");
            
            y = _bottomNearImage.myTransform.localPosition.y - Mathf.Floor(offset.y / 2);
            targetPosition = new Vector3(_bottomNearImage.myTransform.localPosition.x, y, 0f);
            StartSliding(_bottomNearImage.myGameObject, targetPosition, _slideTime, "OnSlidedOut");

            // Anchor has to be a RobotHandMovingPart here, which RobotHand sets up. Its two gears
            // turn over the same slide time.
            ZImageRotator.RotateAdd((Anchor as RobotHandMovingPart).TopGear, _slideTime, new Vector3(0f, 0, -offset.y*_gearRotationSpeed));
            ZImageRotator.RotateAdd((Anchor as RobotHandMovingPart).BottomGear, _slideTime, new Vector3(0f, 0, offset.y*_gearRotationSpeed));
        }
    }

    private void BeginSlideInAnimation()
    {
        // All four images always tween back to their defaults, so SlidedIn can be raised up to
        // four times even when the arms had not opened.
        float x = _farWidthDefaultOffset;
        Vector3 targetPosition = new Vector3(x, _topFarImage.myTransform.localPosition.y, 0f);
        StartSliding(_topFarImage.myGameObject, targetPosition, _slideTime, "OnSlidedIn");
        StartSliding(_bottomFarImage.myGameObject, targetPosition, _slideTime, "OnSlidedIn");

        float y = _heightDefaultOffset;
        targetPosition = new Vector3(_topNearImage.myTransform.localPosition.x, y, 0f);
        StartSliding(_topNearImage.myGameObject, targetPosition, _slideTime, "OnSlidedIn");

        // The gears turn back by twice the top near image's current rise, which undoes the full
        // height it was opened by. Example: a rise of 24 turns them 24 * 2 * 3.6 = 172.8 degrees.
        float offset = _topNearImage.myTransform.localPosition.y - _heightDefaultOffset;
        if (offset > 0)
        {
            ZImageRotator.RotateAdd((Anchor as RobotHandMovingPart).TopGear, _slideTime, new Vector3(0f, 0f, offset*2*_gearRotationSpeed));
            ZImageRotator.RotateAdd((Anchor as RobotHandMovingPart).BottomGear, _slideTime, new Vector3(0f, 0f, -offset*2*_gearRotationSpeed));
        }
        
        y = -_heightDefaultOffset;
        targetPosition = new Vector3(_bottomNearImage.myTransform.localPosition.x, y, 0f);
        StartSliding(_bottomNearImage.myGameObject, targetPosition, _slideTime, "OnSlidedIn");
    }

    private void StartSliding(GameObject target, Vector3 to, float time, string onCompleteMethodName)
    {
        // Stopping first lets a new slide replace one still running on the same image. The
        // completion method is called by name on this object, so OnSlidedOut and OnSlidedIn must
        // keep their names.
        iTween.Stop(target);
        var args = new Hashtable();
        args.Add("position", to);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("islocal", true);
        args.Add("ignoretimescale", true);
        if (!string.IsNullOrEmpty(onCompleteMethodName))
        {
            args.Add("oncomplete", onCompleteMethodName);
            args.Add("oncompletetarget", gameObject);
        }

        iTween.MoveTo(target, args);
    }

    private void OnSlidedOut()
    {
        // Runs once for each completed tween, so listeners must cope with repeats. _fixed is set
        // only after listeners have run.
        if (SlidedOut != null)
        {
            SlidedOut(this, EventArgs.Empty);
        }
        _fixed = true;
    }

    private void OnSlidedIn()
    {
        if (SlidedIn != null)
        {
            SlidedIn(this, EventArgs.Empty);
        }
        _fixed = true;
    }

    private void Update()
    {
        // The holder follows its Anchor's socket every frame, even while fixed.
        if (Anchor != null)
        {
            myTransform.position = Anchor.Socket.position;
        }

        if (_fixed)
        {
            return;
        }
        
        UpdateHorizontalLength(_topFarImage, _topResizableHorizontalImage);
        UpdateHorizontalLength(_bottomFarImage, _bottomResizableHorizontalImage);

        UpdateVerticalLength(true, _topNearImage, _topResizableVerticalImage);
        UpdateVerticalLength(false, _bottomNearImage, _bottomResizableVerticalImage);
    }

    private void UpdateVerticalLength(bool isTop, Container nearImage, Container verticalResizable)
    {
        // The vertical strip spans from the centre line to the near image. Example without the
        // multiplier: a near image at y = 28 gives a 30 by 28 strip centred at y = 14 on top and y
        // = -14 below.
        float height = Mathf.Abs(nearImage.myTransform.localPosition.y);

        verticalResizable.Image.SetImageSize(new Vector2(_resizableLength, height));
        if (!_isLeft)
        {
            verticalResizable.myTransform.localEulerAngles = new Vector3(0, 0, 180);
        }
        
        float yOffset = height / 2 * (isTop ? 1 : -1);
        verticalResizable.myTransform.localPosition = new Vector3(_verticalResizableOffset, yOffset, 0);
    }

    private void UpdateHorizontalLength(Container farImage, Container horizontalResizable)
    {
        // The horizontal strip runs from x = 0 to 10 units short of the far image's local x.
        // Example: a far image at 44 gives a strip 34 wide, centred at x = 17.
        float width = farImage.myTransform.localPosition.x - 10;
        horizontalResizable.Image.SetImageSize(new Vector2(width, _resizableLength));
        float xOffset = width/2;
        horizontalResizable.myTransform.localPosition = new Vector3(xOffset, _horizontalResizableOffset, 0);
    }
}
