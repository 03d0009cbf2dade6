/*
 * Animates the base of the robot arm: a basement image that slides along X, a gear that turns in
 * proportion to that slide, and sparks while it moves. Init builds the three pieces once, at fixed
 * offsets scaled by RobotHand.IPhoneMultiplier. SlideOut and SlideIn tween the basement and raise
 * SlidedOut or SlidedIn when the tween completes. Socket gives the point at the basement's outer
 * end; RobotHand makes this part the moving part's Anchor.
 */
using UnityEngine;
using System;
using System.Collections;

public class RobotHandBasePart : ContainerComponent, IRobotSlider, ISocketHolder
{
    
    [SerializeField]
    private GameObject _sparksEmitterPrefab;
    [SerializeField]
    private GameObject _basementImagePrefab;
    [SerializeField]
    private GameObject _gearImagePrefab;

    private Container _gearImage;
    private Container _basementImage;

    private Container _sparksEmitterContainer;
    private ParticleEmitter _sparksEmitter;

    private static readonly Vector3 _gearOffset = new Vector3(0f, -55, 0f)*RobotHand.IPhoneMultiplier;
    private static readonly Vector3 _basementOffset = new Vector3(-50f, 0f, 0f)*RobotHand.IPhoneMultiplier;
    private static readonly Vector3 _sparksEmitterOffset = new Vector3(-2f, -40f, -6f)*RobotHand.IPhoneMultiplier;

    /// <summary>
    /// With these two values, 19 units of basement travel turn the gear by 360 / 8 = 45 degrees.
    /// </summary>
    private static readonly int _gearSpikeCount = 8;
    private static readonly float _gearInterval = 19f;

    public event EventHandler<EventArgs> SlidedIn;

    public event EventHandler<EventArgs> SlidedOut;

    private Transform _socket;

    private bool _isLeft;

    public GameObject GameObject
    {
        get { return gameObject; }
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

    public Transform Socket
    {
        get
        {
            // One dummy transform is created on first use and then moved on every read, so callers
            // share it and must read it again each frame.
            if (_socket == null)
            {
                _socket = ObjectPool.GetDummy();
            }

            // The socket sits one basement-image width beyond the basement: to the right for a
            // left hand, to the left for a right hand.
            var position = _basementImage.myTransform.position;
            if (_isLeft)
            {
                position.x += _basementImage.Image.width;
            }
            else
            {
                position.x -= _basementImage.Image.width;
            }
            
            _socket.position = position;

            return _socket;
        }
    }

    public override void Init_DontCallMeManually()
    {
        // These pieces are built only once. Sparks start with emission off and are turned on only
        // by a timed SlideOut.
        _basementImage = ObjectPool.Get(_basementImagePrefab);
        _basementImage.WakeUp(myTransform, _basementOffset);
        
        _gearImage = ObjectPool.Get(_gearImagePrefab);
        _gearImage.WakeUp(myTransform, _gearOffset);

        _sparksEmitterContainer = ObjectPool.Get(_sparksEmitterPrefab);
        _sparksEmitterContainer.WakeUp(myTransform, _sparksEmitterOffset);
        _sparksEmitter = _sparksEmitterContainer.myGameObject.GetComponent<ParticleEmitter>();

        _sparksEmitter.emit = false;
    }

    public override void WakeUp_DontCallMeManually()
    {
        // The images taken at Init sleep with the part and wake with it again.
        _basementImage.WakeUp();
        _gearImage.WakeUp();
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_basementImage != null)
        {
            _basementImage.Disable();
        }

        if (_gearImage != null)
        {
            _gearImage.Disable();
        }
    }

    public void SlideOut(float time, Vector2 offset)
    {
        // The basement moves to its resting x plus offset.x, in local space and even while paused.
        // When the tween ends, OnSlideOutComplete is called by name on this object.
        iTween.Stop(_basementImage.myGameObject);
        Vector3 targetPosition = new Vector3(_basementOffset.x + offset.x, 0f, 0f);
        var args = new Hashtable();
        args.Add("position", targetPosition);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("islocal", true);
        args.Add("ignoretimescale", true);
        args.Add("oncomplete", "OnSlideOutComplete");
        args.Add("oncompletetarget", gameObject);
        iTween.MoveTo(_basementImage.myGameObject, args);

        // Example: offset.x = 80 gives 80 / 19 * 45 ≈ 189.5 degrees, applied as a negative Z turn.
        // With time 0 the gear turns at once and no sparks start.
        float spikeOffset = offset.x/_gearInterval*360f/_gearSpikeCount;
        if (time > 0)
        {
            _sparksEmitter.emit = true;
            ZImageRotator.RotateAdd(_gearImage.myGameObject, time, new Vector3(0f, 0f, -spikeOffset));
        }
        else
        {
            _gearImage.myTransform.localEulerAngles += new Vector3(0f, 0f, -spikeOffset);
        }
    }

    public void SlideIn(float time)
    {
        iTween.Stop(_basementImage.myGameObject);
        // A slide-out stopped here never completes, so its sparks are stopped here.
        _sparksEmitter.emit = false;
        Vector3 targetPosition = new Vector3(_basementOffset.x, 0f, 0f);
        var args = new Hashtable();
        args.Add("position", targetPosition);
        args.Add("time", time);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("islocal", true);
        args.Add("ignoretimescale", true);
        args.Add("oncomplete", "OnSlideInComplete");
        args.Add("oncompletetarget", gameObject);
        iTween.MoveTo(_basementImage.myGameObject, args);

        // The turn back comes from where the basement is now, not from the last offset, so a
        // slide-in that interrupts a slide-out undoes only the distance actually travelled.
        // Example: a basement 40 units out gives +94.7 degrees.
        float spikeOffset = (_basementImage.myTransform.localPosition.x - _basementOffset.x)/_gearInterval*360f/_gearSpikeCount;
        if (time > 0)
        {
            ZImageRotator.RotateAdd(_gearImage.myGameObject, time, new Vector3(0f, 0f, spikeOffset));
        }
        else
        {
            _gearImage.myTransform.localEulerAngles += new Vector3(0f, 0f, spikeOffset);    
        }
    }

    private void OnSlideOutComplete()
    {
        // Sparks stop when the basement reaches its extended position.
        _sparksEmitter.emit = false;
        if (SlidedOut != null)
        {
            SlidedOut(this, EventArgs.Empty);
        }
    }

    private void OnSlideInComplete()
    {
        if (SlidedIn != null)
        {
            SlidedIn(this, EventArgs.Empty);
        }
    }

    private void Update()
    {
        if (_gearImage != null)
        {
            _gearImage.ImageObject.RequestTransform();
        }
    }
}
