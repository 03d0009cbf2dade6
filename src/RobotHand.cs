/*
 * Drives a three-part robot arm that slides in from one side of the screen, opens and carries a
 * piece of content. WakeUp takes a base, a moving part and a content holder and chains them
 * through their Anchor properties. Show starts four slide-outs, staggered by their timing delays.
 * When the holder reports that its slide-out is done, the content is created, faded in and pinned
 * to the holder's socket every frame. Hide fades the content out, returns it once the fade ends
 * and slides the parts back. Every delayed coroutine checks the shared _show flag, so a later Show
 * or Hide cancels the pending steps of the earlier one.
 */
using UnityEngine;
using System.Collections;

public class RobotHand : ContainerComponent, IRobotSlider
{
    [SerializeField]
    private GameObject _contentPrefab;
    
    [SerializeField]
    private GameObject _basePartPrefab;
    [SerializeField]
    private GameObject _movingPartPrefab;
    [SerializeField]
    private GameObject _contentHolderPrefab;
    [SerializeField]
    private GameObject _contentBackgroundPrefab;

    
    private bool _show;

    private Container _containerBasePart;
    private Container _containerMovingPart;
    private Container _containerContentHolderPart;

    private RobotHandBasePart _basePart;
    private RobotHandMovingPart _movingPart;
    private RobotHandContentHolderPart _contentHolderPart;
    private Container _content;

    private MenuBase _parentMenu;
    
    [SerializeField]
    private bool _isLeft = true;
    [SerializeField]
    private SlideSizes _sizes = new SlideSizes();

    [SerializeField]
    private SlideTiming _slideOutTimings = new SlideTiming();
    [SerializeField]
    private SlideTiming _slideInTimings = new SlideTiming();
    
    /// <summary>
    /// The parts scale their offsets and sizes by this value: 0.59 on the iPhone build and 1
    /// otherwise.
    /// </summary>
    public static readonly float IPhoneMultiplier = Main.IsIphoneVersion ? 0.59f : 1f;

    
    [SerializeField]
    private float _targetContentAlpha = 1;

    /// <summary>
    /// Each delay counts from the Show or Hide call, not from the previous step, so a part's start
    /// depends on its own delay alone. The times are tween durations in seconds, and
    /// ContentFadeTime is also how long the holder's background takes to fade.
    /// </summary>
    [System.Serializable]
    public class SlideTiming
    {
        public float InitialDelay = 0f;
        public float InitialTime = 1f;
        
        public float BaseDelay = 0.5f;
        public float BaseTime = 1f;
        
        public float MovingDelay = 1f;
        public float MovingTime = 1f;
        
        public float ContentHolderDelay = 1.5f;
        public float ContentHolderTime = 1f;

        public float ContentFadeTime = 1f;
    }

    /// <summary>
    /// Initial is the hand's own slide distance, Base and Moving are the offsets passed to those
    /// parts' SlideOut, and ContentSize is the holder's target size, which the holder clamps to its
    /// minimum.
    /// </summary>
    [System.Serializable]
    public class SlideSizes
    {
        public float Initial = 0f;
        public float YPosition = Const.ScreenHeight/2f;
        public float Base = 80f;
        public float Moving = 50f;
        public Vector2 ContentSize = new Vector2(51f, 51f);

    }

    /// <summary>
    /// Distance beyond the screen edge where the hand waits while hidden: 1000, or 590 on the
    /// iPhone build.
    /// </summary>
    private static float _defaultOnSideXPosition = 1000f * IPhoneMultiplier;

    public bool IsLeft 
    {
        get;
        set;
    }

    /// <summary>
    /// Setting the menu also passes it to content already shown; content created later gets it in
    /// OnContentSlidedOut.
    /// </summary>
    public MenuBase ParentMenu
    {
        get
        {
            return _parentMenu;
        }

        set
        {
            _parentMenu = value;
            if (_content != null)
            {
                _content.myGameObject.GetComponent<FadeableContainerComponent>().ParentMenu = value;
            }
        }
    }

    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public Vector2 ContentSize 
    {
        get
        {
            return _sizes.ContentSize;
        }
        set
        {
            _sizes.ContentSize = value;
        }
    }

    public override void Init_DontCallMeManually()
    {
    }

    /// <summary>
    /// The anchors chain the base, then the moving part, then the holder, so each part can follow
    /// the one before it. The hand starts off screen: on the iPhone build a left hand waits at x =
    /// -590 and a right hand at screen width + 590.
    /// </summary>
    public override void WakeUp_DontCallMeManually()
    {
        _containerBasePart = ObjectPool.Get(_basePartPrefab);
        _containerMovingPart = ObjectPool.Get(_movingPartPrefab);
        _containerContentHolderPart = ObjectPool.Get(_contentHolderPrefab);

        _basePart = _containerBasePart.myGameObject.GetComponent<RobotHandBasePart>();
        _movingPart = _containerMovingPart.myGameObject.GetComponent<RobotHandMovingPart>();
        _contentHolderPart = _containerContentHolderPart.myGameObject.GetComponent<RobotHandContentHolderPart>();
        _contentHolderPart.ContentBackgroundPrefab = _contentBackgroundPrefab;
        
        _containerBasePart.WakeUp(myTransform, Vector3.zero);
        _containerMovingPart.WakeUp(myTransform, Vector3.zero);
        _containerContentHolderPart.WakeUp(myTransform, Vector3.zero);

        _movingPart.Anchor = _basePart;
        _contentHolderPart.Anchor = _movingPart;
        
        _basePart.IsLeft = _isLeft;
        _movingPart.IsLeft = _isLeft;
        _contentHolderPart.IsLeft = _isLeft;

        if (_isLeft)
        {
            myTransform.position = new Vector3(-_defaultOnSideXPosition, _sizes.YPosition, 0);
        }
        else
        {
            myTransform.position = new Vector3(Const.ScreenWidth + _defaultOnSideXPosition, _sizes.YPosition, 0);
            
            // A right-side hand turns its three parts 180 degrees about Y, mirroring them.
            _containerBasePart.myTransform.localEulerAngles = new Vector3(0, 180f, 0);
            _containerMovingPart.myTransform.localEulerAngles = new Vector3(0, 180f, 0);
            _containerContentHolderPart.myTransform.localEulerAngles = new Vector3(0, 180f, 0);
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        // The parts taken at wake-up, and content still fading, go back with the hand.
        _containerBasePart.ReturnToPool();
        _containerMovingPart.ReturnToPool();
        _containerContentHolderPart.ReturnToPool();
        if (_content != null)
        {
            _content.ReturnToPool();
            _content = null;
        }
    }

    public void Show() 
    {
        // The event is subscribed before any slide starts, so the holder's first SlidedOut is sure
        // to reach OnContentSlidedOut.
        _show = true;
        _contentHolderPart.SlidedOut += OnContentSlidedOut;
        
        StartCoroutine(SlideOutCoroutine(this, _slideOutTimings.InitialDelay, _slideOutTimings.InitialTime, 
            new Vector2(_sizes.Initial, 0)));

        StartCoroutine(SlideOutCoroutine(_basePart, _slideOutTimings.BaseDelay, _slideOutTimings.BaseTime,
            new Vector2(_sizes.Base, 0)));

        StartCoroutine(SlideOutCoroutine(_movingPart, _slideOutTimings.MovingDelay, _slideOutTimings.MovingTime,
            new Vector2(_sizes.Moving, 0)));

        StartCoroutine(SlideOutCoroutine(_contentHolderPart, _slideOutTimings.ContentHolderDelay, _slideOutTimings.ContentHolderTime,
            _sizes.ContentSize));
    }

    private void OnContentSlidedOut(object sender, System.EventArgs e)
    {
        // Unsubscribing at once means that, of the up to four SlidedOut events one holder slide
        // can raise, only the first creates content. If Hide ran first, the hand stays empty.
        _contentHolderPart.SlidedOut -= OnContentSlidedOut;
        if (!_show)
        {
            return;
        }

        if (_content != null)
        {
            _content.ReturnToPool();
            _content = null;
        }

        // Content with a FadeableContainerComponent starts under the hand at alpha 0 and fades to
        // _targetContentAlpha while the holder's background fades in over the same time. Content
        // without one is returned at once.
        _content = ObjectPool.Get(_contentPrefab);
        FadeableContainerComponent fadable = _content.myGameObject.GetComponent<FadeableContainerComponent>();
        if (fadable != null)
        {
            _content.WakeUp(myTransform, Vector3.zero);
            
            fadable.ParentMenu = _parentMenu;
            fadable.Fade(0f, 0);
            fadable.Fade(_targetContentAlpha, _slideOutTimings.ContentFadeTime);
            _contentHolderPart.FadeInBackground(_slideOutTimings.ContentFadeTime);
        }
        else
        {
            _content.ReturnToPool();
        }
    }

    private IEnumerator SlideOutCoroutine(IRobotSlider target, float delay, float time, Vector2 targetOffset)
    {
        // WaitForSeconds counts scaled time, so while the game is paused (timeScale 0) the delay
        // is skipped rather than never ending. The _show check after the wait drops the slide-out
        // if Hide ran in the meantime.
        yield return new WaitForSeconds(Time.timeScale > 0 ? delay : 0);
        if (_show)
        {
            target.SlideOut(time, targetOffset);
        }
    }

    public void SlideOut(float time, Vector2 offset)
    {
        // Stopping first keeps an unfinished slide-in tween from fighting this move. The hand goes
        // to offset.x from its own screen edge, less the screen-width delta scaled by the camera,
        // and moves even while the game is paused. Example with a delta of 0 and Initial 0: a left
        // hand moves to x = 0, a right hand to x = ScreenWidth.
        iTween.Stop(gameObject);
        offset.x -= Const.ScreenWidthDelta*CameraGUI.OrthoSizeScale;
        Vector3 targetPosition = new Vector3(_isLeft ? offset.x : Const.ScreenWidth - offset.x, _sizes.YPosition, 0);
        var args = new Hashtable();
        args.Add("position", targetPosition);
        args.Add("time", time);
        args.Add("ignoretimescale", true);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("islocal", true);
        iTween.MoveTo(gameObject, args);
    }

    public void Hide()
    {
        // A hand already hidden is hiding its content: a second Hide would hibernate it twice.
        if (!_show) return;
        _show = false;
        
        if (_content != null)
        {
            FadeableContainerComponent fadable = _content.myGameObject.GetComponent<FadeableContainerComponent>();
            if (fadable != null)
            {
                // The content is woken again at the holder's socket before its fade-out starts,
                // and HibernateContent returns it after the same fade time.
                _content.WakeUp(_contentHolderPart.Socket, Vector3.zero);
                fadable.Fade(0f, _slideInTimings.ContentFadeTime);
                _contentHolderPart.FadeOutBackground(_slideInTimings.ContentFadeTime);
                fadable.OnContentHide();
                StartCoroutine(HibernateContent(_content, _slideInTimings.ContentFadeTime));
            }
        }

        // All four slide-ins are queued at once, so only their delays set the order. Each one is
        // dropped if Show runs again before it fires.
        StartCoroutine(SlideInCoroutine(_contentHolderPart, _slideInTimings.ContentHolderDelay, _slideInTimings.ContentHolderTime));
        StartCoroutine(SlideInCoroutine(_movingPart, _slideInTimings.MovingDelay, _slideInTimings.MovingTime));
        StartCoroutine(SlideInCoroutine(_basePart, _slideInTimings.BaseDelay, _slideInTimings.BaseTime));
        StartCoroutine(SlideInCoroutine(this, _slideInTimings.InitialDelay, _slideInTimings.InitialTime));
    }

    private IEnumerator HibernateContent(Container content, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Content a later Hide, a new show or the hand's hibernation took back meanwhile is left alone.
        if (_content != content) yield break;
        _content.ReturnToPool();
        _content = null;
    }

    private IEnumerator SlideInCoroutine(IRobotSlider target, float delay, float time)
    {
        yield return new WaitForSeconds(delay);
        // A Show during the delay cancels this slide-in.
        if (!_show)
        {
            target.SlideIn(time);
        }
    }

    public void SlideIn(float time)
    {
        iTween.Stop(gameObject);
        // Returns the hand to the same off-screen waiting position that WakeUp set.
        Vector3 targetPosition = new Vector3(_isLeft ? -_defaultOnSideXPosition : Const.ScreenWidth + _defaultOnSideXPosition, _sizes.YPosition, 0);
        var args = new Hashtable();
        args.Add("position", targetPosition);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.easeInQuad);
        args.Add("islocal", true);
        iTween.MoveTo(gameObject, args);
    }

    private void Update()
    {
        if (_content != null)
        {
            // Pinning the content to the socket every frame keeps it on the arm while the parts
            // slide and resize.
            _content.myTransform.position = _contentHolderPart.Socket.position;
        }
    }
}
