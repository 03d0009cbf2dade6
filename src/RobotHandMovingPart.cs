/*
 * Builds a sliding part image with two gear images parented to it and slides it along local x with
 * iTween. SlidedOut and SlidedIn are raised when a tween finishes. Socket gives the part's outer
 * edge as a transform, and each frame this part moves to its own Anchor's socket, so parts can
 * follow one another. All offsets are design units scaled by RobotHand.IPhoneMultiplier.
 */
using System.Collections;
using UnityEngine;

public class RobotHandMovingPart : ContainerComponent, IRobotSlider, ISocketHolder
{
    /// <summary>
    /// Gear offsets are relative to the moving part image; the moving part offset is relative to
    /// this object.
    /// </summary>
    private static Vector3 _topGearOffset = new Vector3(67, 23, 0) * RobotHand.IPhoneMultiplier;
    private static Vector3 _movingPartOffset = new Vector3(-141, 0, 0) * RobotHand.IPhoneMultiplier;
    private static Vector3 _bottomGearOffset = new Vector3(82, -22) * RobotHand.IPhoneMultiplier;
    /// <summary>
    /// Chooses which edge of the part image holds the socket.
    /// </summary>
    private bool _isLeft = false;
    [SerializeField]
    private GameObject _movingPartImagePrefab;
    [SerializeField]
    private GameObject _gearImagePrefab;
 
    private Transform _socket;
    private Container _movingPartImage;
    private Container _topGearImage;
    private Container _bottomGearImage;
    
    public event System.EventHandler<System.EventArgs> SlidedOut;
    public event System.EventHandler<System.EventArgs> SlidedIn;

    //ISocketHolder
    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    /// <summary>
    /// The holder whose socket this part follows in Update; while null, the part stays where it is.
    /// </summary>
    public ISocketHolder Anchor
    {
        get;
        set;
    }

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

    /// <summary>
    /// Needs Init to have run, since it reads _movingPartImage. With the image at x 300 and width
    /// 100, the socket is at 350 when IsLeft and 250 otherwise.
    /// </summary>
    public Transform Socket
    {
        get
        {
            if (_socket == null)
            {
                // The dummy is taken from the pool once and then moved on every read.
                _socket = ObjectPool.GetDummy();
            }

            Vector3 socketPosition = _movingPartImage.myTransform.position;
            if (_isLeft)
            {
                socketPosition.x += _movingPartImage.Image.width / 2;
            }
            else
            {
                socketPosition.x -= _movingPartImage.Image.width / 2;
            }
            _socket.position = socketPosition;
            return _socket;
        }
    }

    public GameObject TopGear
    {
        get
        {
            return _topGearImage.myGameObject;
        }
    }

    public GameObject BottomGear
    {
        get
        {
            return _bottomGearImage.myGameObject;
        }
    }

    /// <summary>
    /// The moving part is created first so both gears can be parented to its transform and move
    /// with it.
    /// </summary>
    public override void  Init_DontCallMeManually()
    {
        _movingPartImage = ObjectPool.Get(_movingPartImagePrefab);
        _movingPartImage.WakeUp(myTransform, _movingPartOffset);
        _topGearImage = ObjectPool.Get(_gearImagePrefab);
        _topGearImage.WakeUp(_movingPartImage.myTransform, _topGearOffset);
        _bottomGearImage = ObjectPool.Get(_gearImagePrefab);
        _bottomGearImage.WakeUp(_movingPartImage.myTransform, _bottomGearOffset);
        // The same gear prefab is turned 180 degrees about z for the bottom gear.
        _bottomGearImage.myTransform.localEulerAngles = new Vector3(0, 0, 180);
    }

    /// <summary>
    /// The pooled images stay attached; nothing is done on wake-up or hibernate.
    /// </summary>
    public override void WakeUp_DontCallMeManually()
    {
    }

    public override void Hibernate_DontCallMeManually()
    {
    }

    public void SlideOut(float time, Vector2 offset)
    {
        // Stopping the running tween lets a new slide start from the current position instead of
        // two tweens competing.
        iTween.Stop(_movingPartImage.myGameObject);

        // Only offset.x is used: the target is the rest x, -141 times the multiplier, plus
        // offset.x, with y and z at 0.
        Vector3 pos = new Vector3(_movingPartOffset.x + offset.x, 0, 0);
        Hashtable args = new Hashtable();
        args.Add("position", pos);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.easeOutQuad);
        args.Add("islocal", true);
        // The slide still runs when Time.timeScale is 0.
        args.Add("ignoretimescale", true);
        // iTween calls this method by name on gameObject, so the method name must match and stay
        // public.
        args.Add("oncomplete", "OnSlideOutComplete");
        args.Add("oncompletetarget", gameObject);        
        iTween.MoveTo(_movingPartImage.myGameObject, args);
    }

    public void SlideIn(float time)
    {
        iTween.Stop(_movingPartImage.myGameObject);

        // Returns to the rest position set in Init.
        Vector3 pos = new Vector3(_movingPartOffset.x, 0, 0);
        Hashtable args = new Hashtable();
        args.Add("position", pos);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.easeInQuad);
        args.Add("islocal", true);
        args.Add("ignoretimescale", true);
        args.Add("oncomplete", "OnSlideInComplete");
        args.Add("oncompletetarget", gameObject);
        iTween.MoveTo(_movingPartImage.myGameObject, args);
    }

    /// <summary>
    /// Invoked by iTween when the slide-out tween finishes.
    /// </summary>
    public void OnSlideOutComplete()
    {
        if (SlidedOut != null)
        {
            SlidedOut(this, System.EventArgs.Empty);
        }
    }

    public void OnSlideInComplete()
    {
        if (SlidedIn != null)
        {
            SlidedIn(this, System.EventArgs.Empty);
        }
    }

    private void Update()
    {
        // Gear containers are checked for null, so this is skipped until Init has created them.
        if (_topGearImage != null)
        {
            _topGearImage.ImageObject.RequestTransform();
        }

        if (_bottomGearImage != null)
        {
            _bottomGearImage.ImageObject.RequestTransform();
        }

        if (Anchor == null)
        {
            return;
        }

        // Reading Anchor.Socket recomputes the anchor's edge position before it is copied.
        myTransform.position = Anchor.Socket.position;
    }
}
