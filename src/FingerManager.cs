/*
 * Turns each frame's touch input, or mouse and arrow-key input off mobile, into touch events for
 * colliders, GUI notifications and camera pan, zoom and rotate calls. Update is the only entry
 * point: it picks the input source and routes presses to TouchDown, held movement to TouchDrag,
 * releases to TouchUp and two-point input to ProcessMultiTouch. TouchDown, TouchDrag and TouchUp
 * find targets through RayCastAllCameras, which tries the GUI camera before the game camera, and
 * they notify targets through the SendEventToCollider overloads. Static fields carry pinch state
 * between frames, so one instance is expected to run at a time.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;

public sealed class FingerManager : MonoBehaviour
{
    #region Fingers

    /// <summary>
    /// Shared list of Finger objects. TouchUp looks fingers up here by id, and Update replaces the
    /// list once it holds more than five entries.
    /// </summary>
    public static ArrayList Fingers = new ArrayList();

	#endregion

	#region Variables

	/// <summary>
	/// Set once in Start and checked at the top of ProcessMultiTouch.
	/// </summary>
	private static bool _multiTouchDisabled;
    private static Vector2 _screenDelta = Vector2.zero;
    private static Vector2 _prevPos = Vector3.zero;
    private float _dragTime;
    /// <summary>
    /// This field and the three below hold the previous frame's pinch sample. Const.MAX_FLOAT means
    /// there is no previous sample, so the first frame of a gesture produces a zero delta.
    /// </summary>
    private static float _distanceBetweenTouches = Const.MAX_FLOAT;
    private static float _prevAngle = Const.MAX_FLOAT;
    private static float _prevCos = Const.MAX_FLOAT;
    private static float _prevSin = Const.MAX_FLOAT;
	/// <summary>
	/// While true, Update returns at once, so no input is read and no events are sent.
	/// </summary>
	private static bool _blocked = false;
	
	public static bool IsMultitouch = false;
	public static bool CameraMoved = false;

	private Camera _cameraGameRayCast; // used in all games stateses
    private Camera _cameraGuiRayCast; // used gui and HO states

    #endregion

	#region Methods

	public static void BlockFingerManager()
	{
		_blocked = true;
	}
	
	public static void UnblockFingerManager()
	{
		_blocked = false;
	}
	
	void Start()
	{
		// Pinch zoom and rotate are turned off only when the scene at build index 0 is loaded.
		_multiTouchDisabled = Application.loadedLevel == 0 ? true : false;
	}

	void Update()
	{
		if (_blocked) return;

		IsMultitouch = Input.touches.Length > 1;
		// Cleared every frame. TouchDrag sets it once a drag passes its time threshold, so it
		// holds only for the current frame.
		CameraMoved = false;

        // Cameras are resolved here, before the first raycast. RayCastAllCameras uses both of them
        // without checking for null.
        if (_cameraGameRayCast == null)
            _cameraGameRayCast = CameraGame.Get();
        if (_cameraGuiRayCast == null)
            _cameraGuiRayCast = CameraGUI.Get();
        
        if (Fingers.Count > 5)
        {
            Fingers = new ArrayList();
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touches.Length > 0)
            {
                // Only the first touch produces down, drag and up events. A second touch is used
                // only for the pinch below.
                Touch touchEvent = Input.touches[0];
                switch (touchEvent.phase)
                {
                    case TouchPhase.Began:
                        TouchDown(touchEvent.position, touchEvent.fingerId);
                        break;
                    case TouchPhase.Moved:
                    case TouchPhase.Stationary:
                        foreach (Finger finger in Fingers.Cast<Finger>().Where(finger => finger.FingerId == touchEvent.fingerId))
                            finger.ScreenPosition = touchEvent.position;
                        
                        // Panning is suppressed while a second finger is down, so a pinch does not
                        // also drag the camera.
                        if (Input.touchCount == 1)
                            TouchDrag(touchEvent.position, touchEvent.deltaPosition, touchEvent.fingerId);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        TouchUp(touchEvent.position, touchEvent.fingerId);
                        break;
                }
            }
            
            if (Input.touches.Length > 1)
                ProcessMultiTouch(Input.touches[0].position, Input.touches[1].position);
            else
            {
                // With fewer than two touches the pinch samples are reset, so the next pinch
                // starts from its own first frame.
                _distanceBetweenTouches = Const.MAX_FLOAT;
                _prevAngle = Const.MAX_FLOAT;
                _prevCos = Const.MAX_FLOAT;
                _prevSin = Const.MAX_FLOAT;
            }
        }
        else
        {
            // touch handling
            if (Input.GetMouseButtonDown(0))
            {
                // On press the previous position is reset and the delta is zeroed, so the first
                // drag frame does not jump from the last release point.
                _prevPos.x = Input.mousePosition.x;
                _prevPos.y = Input.mousePosition.y;
                _screenDelta.x = 0f;
                _screenDelta.y = 0f;

                TouchDown(Input.mousePosition, 0);
            }
            else if (Input.GetMouseButton(0))
            {
                // The mouse has no per-frame delta like touches do, so it is computed here from
                // the position stored last frame.
                _screenDelta.x = Input.mousePosition.x - _prevPos.x;
                _screenDelta.y = Input.mousePosition.y - _prevPos.y;
                _prevPos.x = Input.mousePosition.x;
                _prevPos.y = Input.mousePosition.y;

                TouchDrag(Input.mousePosition, _screenDelta, 0);
            }
            
            // check multitouch imitation
            if (Input.GetMouseButton(1))
            {
                // Holding the right button emulates a pinch between a fixed screen point at (500,
                // 500) and the cursor. Moving the cursor toward or away from that point zooms, and
                // circling it rotates.
                ProcessMultiTouch(new Vector2(500f, 500f), Input.mousePosition);
            }
            else
            {
                _distanceBetweenTouches = Const.MAX_FLOAT;
                _prevAngle = Const.MAX_FLOAT;
                _prevCos = Const.MAX_FLOAT;
                _prevSin = Const.MAX_FLOAT;
            }

            if (Input.GetMouseButtonUp(0))
            {
                TouchUp(Input.mousePosition, 0);
            }
            
            // Arrow keys are checked in this order and only the first one held acts each frame.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                CameraGame.Zoom(1);
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                CameraGame.Zoom(-1);
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                CameraGame.resetInGame();
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                CameraGame.rotate(-1);
            }
        }
    }

    #endregion

    #region Event handling

    /// <summary>
    /// The created finger collects every hit collider, but its WorldPosition is left at the point
    /// of the last hit in the array's order.
    /// </summary>
    private void TouchDown(Vector2 pos, int fingerID)
    {
        // Create a finger for this touch
        var createdFinger = new Finger(pos, fingerID);
        
        var hits = RayCastAllCameras(pos);
        if (hits != null)
        {            
            // look through all current hits and filter for ones that have attached colliders
            foreach (var hit in hits.Where(hit => hit.collider != null))
            {
                createdFinger.Colliders.Add(hit.collider);
                createdFinger.WorldPosition = hit.point;
            }
        }

        // send touch down to colliders that have no holders
        foreach (Collider c in createdFinger.Colliders)
        {
            // Colliders without an HPColliderHolder receive Began in this first pass, and those
            // that have one get it in the second pass. So on each press, plain colliders are
            // notified before holder colliders.
            if (c != null && c.gameObject.GetComponent<HPColliderHolder>() == null)
            {
                SendEventToCollider(c, TouchPhase.Began);
            }
        }

        // send touch down to colliders that have holders
        foreach (Collider c in createdFinger.Colliders)
        {
            if (c != null && c.gameObject.GetComponent<HPColliderHolder>() != null)
            {
                SendEventToCollider(c, TouchPhase.Began);
            }
        }

        myGUI.ProcessTouch(pos, TouchPhase.Began); // notify GUI System and raise event
    }

    /// <summary>
    /// Time accumulates across drag frames and is reset only in TouchUp.
    /// </summary>
    private void TouchDrag(Vector2 pos, Vector3 deltaPos, int fingerID)
    {
        _dragTime += Time.deltaTime;

        // Movement in the first 0.1 s of a hold is ignored, so a short tap does not pan the camera
        // or send drag events.
        if (_dragTime < .1f)
            return;
        else
        {
            CameraMoved = true;
            // The delta is negated, so the camera target moves opposite to the finger.
            CameraGame.AdjustTargetPos(-deltaPos.x, -deltaPos.y);
        }
        
        var hits = RayCastAllCameras(pos);
        if (hits != null)
        {
            // look through all current hits and filter for ones that have attached colliders
            foreach (var hit in hits.Where(hit => hit.collider != null))
            {
                var eventArgs = new TouchEventArgs
                {
                    DragTime = _dragTime,
                    FingerId = fingerID,
                    DeltaPosition = deltaPos,
                    Position = pos
                };
                
                SendEventToCollider(hit.collider, TouchPhase.Moved, eventArgs);
                // Besides the drag event, a BuildCellCollider on the hit object or its children
                // receives the exact world hit point.
                var buildCellCollider = hit.collider.gameObject.GetComponentInChildren<BuildCellCollider>();
                if (buildCellCollider != null)
                {
                    buildCellCollider.WorldPointOfHit(hit.point);
                }
            }
           
        }

        myGUI.ProcessTouch(pos, TouchPhase.Moved); // notify GUI System and raise event
    }

    private void TouchUp(Vector2 pos, int fingerID)
    {
        _dragTime = 0.0f;
        
        // i is advanced only past fingers with other ids. After a match is removed, the element
        // swapped into slot i is checked next. Every finger with this id is handled, and the GUI
        // gets one Ended call per finger removed.
        int i = 0;
        while (i < Fingers.Count)
        {
            var finger = (Finger)Fingers[i];

            if (finger.FingerId != fingerID)
            {
                i++;
                continue;
            }
            
            // do a raycast
            var hits = RayCastAllCameras(pos);
            if (hits != null)
            {
                // see if any of the hit targets are the colliders that are attached to this finger... if so, fire the corresponding touch up event.
                for (int j = finger.Colliders.Count - 1; j >= 0; j--)
                {
                    // remove null items
                    if (finger.Colliders[j] == null)
                    {
                        finger.Colliders.RemoveAt(j);
                        continue;
                    }

                    foreach (var hit in hits)
                    {
                        if (!ReferenceEquals(hit.collider, finger.Colliders[j]))
                        {
                            SendEventToCollider(hit.collider, TouchPhase.Canceled);
                            continue;
                        }

                        SendEventToCollider((Collider)finger.Colliders[j], TouchPhase.Ended);
                        finger.Colliders.RemoveAt(j);
                        break;
                    }
                }
            }

            // Loop through all the still-attached colliders and fire touch out events
            foreach (Collider c in finger.Colliders)
                SendEventToCollider(c, TouchPhase.Canceled);

            // Remove finger
            Fingers[i] = Fingers[Fingers.Count - 1];
            Fingers.RemoveAt(Fingers.Count - 1);

            myGUI.ProcessTouch(pos, TouchPhase.Ended); // notify GUI System and raise event
        }
    }

    private static void ProcessMultiTouch(Vector2 finger1, Vector2 finger2)
    {
        if (_multiTouchDisabled) return;

        // calculate the distance * change
        float distance = Vector2.Distance(finger1, finger2);
        // On the first sample the stored distance equals the current one, so distanceDelta starts
        // at 0.
        if (Mathf.Approximately(_distanceBetweenTouches, Const.MAX_FLOAT))
            _distanceBetweenTouches = distance;
        float distanceDelta = distance - _distanceBetweenTouches;
        _distanceBetweenTouches = distance;

        // calculate rotation
        Vector2 delta = finger1 - finger2;
        float magnitude = delta.magnitude;
        float deltaAngle = 0.0f;
        if (magnitude != 0.0f)
        {
            // Worked example: finger1 (500,500) and finger2 (600,500) give delta (-100,0),
            // magnitude 100, cos -1, sin 0, so the angle is 180°. A negative sin mirrors the angle
            // into -180..0.
            float cos = delta.x / magnitude;
            float sin = delta.y / magnitude;
            float angle = Math.Abs(Mathf.Acos(cos) * Mathf.Rad2Deg);
            if (sin < 0.0f)
                angle = -angle;

            if (Mathf.Approximately(_prevAngle, Const.MAX_FLOAT))
                _prevAngle = angle;
            if (Mathf.Approximately(_prevCos, Const.MAX_FLOAT))
                _prevCos = cos;
            if (Mathf.Approximately(_prevSin, Const.MAX_FLOAT))
                _prevSin = sin;

            // Mathf.DeltaAngle returns the shortest signed difference, so going from 179° to -179°
            // gives +2° rather than -358°.
            deltaAngle = Mathf.DeltaAngle(_prevAngle, angle);
            _prevAngle = angle;
        }

        // Both deltas are rescaled from the actual screen width to Const.ScreenWidth, so the same
        // gesture gives similar values across resolutions.
        distanceDelta = distanceDelta * Const.ScreenWidth / Screen.width;
        deltaAngle = deltaAngle * Const.ScreenWidth / Screen.width;

        // Zoom wins only when the distance change is more than ten times the angle change. For
        // example, 30 against 2° zooms, since 30 > 20, while 15 against 2° rotates.
        if (Mathf.Abs(distanceDelta) > 10.0f*Mathf.Abs(deltaAngle))
            CameraGame.Zoom(distanceDelta);
        else
            CameraGame.rotate(deltaAngle);
    }

    /// <summary>
    /// Raycasts 2 cameras for object hits
    /// </summary>
    RaycastHit[] RayCastAllCameras(Vector2 touchPosition)
    {
        // The GUI camera is tried first and only layer 8 is included. The game camera and layer 11
        // are tried only if no GUI collider was hit. Null means neither camera hit anything.
        var ray = _cameraGuiRayCast.ScreenPointToRay(touchPosition);
        var hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << 8);

        if (hits.Any(hit => hit.collider != null))
        {
            return hits;
        }

        ray = _cameraGameRayCast.ScreenPointToRay(touchPosition);
        hits = Physics.RaycastAll(ray, Mathf.Infinity, 1 << 11);
        
        return hits.Any(hit => hit.collider != null) ? hits : null;
    }

	private static void SendEventToCollider(Component theCollider, TouchPhase evt)
	{
		// Every MonoBehaviour on the object that implements IColliderController receives the
		// event. In this overload, Moved passes null arguments.
		foreach (IColliderController receiver in theCollider.gameObject.GetComponents(typeof(MonoBehaviour)).OfType<IColliderController>())
		{
            switch (evt)
			{
				case TouchPhase.Began:
                    receiver.OnTouchDown();
					break;
				case TouchPhase.Moved:
                    receiver.OnTouchDrag(null);
                    break;
                case TouchPhase.Ended:
                    receiver.OnTouchUp();
					break;
				case TouchPhase.Canceled:
                    receiver.OnTouchCancel();
					break;
			}
		}
	}

	private void SendEventToCollider(Collider _collider, TouchPhase evt, TouchEventArgs eventArgs)
	{
        // Same dispatch as above, except that Moved passes the caller's TouchEventArgs through to
        // OnTouchDrag.
        foreach (IColliderController receiver in _collider.gameObject.GetComponents(typeof(MonoBehaviour)).OfType<IColliderController>())
		{
            switch (evt)
			{
				case TouchPhase.Began:
					receiver.OnTouchDown();
					break;
				case TouchPhase.Moved:
					receiver.OnTouchDrag(eventArgs);
					break;
				case TouchPhase.Ended:
					receiver.OnTouchUp();
					break;
				case TouchPhase.Canceled:
					receiver.OnTouchCancel();
					break;
			}
		}
	}

	#endregion
}
