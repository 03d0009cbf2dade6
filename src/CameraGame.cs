/*
 * Drives the game camera rig: a holder that pans over the map, a child camera that orbits it and
 * is re-aimed after each change, and a child target holding only the camera's yaw so pan input
 * stays level. Static methods reach the one component through Inst, so other code can pan, zoom,
 * orbit and reset without a reference. Update does nothing until Init has set the altitude range,
 * default pose and map centre; Init runs on the map-load event. After that, Update eases the
 * holder toward targetPos and plays the level-start spin and the end-of-game orbit, while iTween
 * tweens and named callbacks carry out resets.
 */
using UnityEngine;

public class CameraGame : MonoBehaviour
{
    /// <summary>
    /// Cached component; Awake stores it, and Inst falls back to a scene lookup while it is still
    /// null.
    /// </summary>
    private static CameraGame _inst;
    [SerializeField] private Transform myTransform;
    [SerializeField] private Transform cameraTransform;
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private Transform lightTransform;
    /// <summary>
    /// Horizontal offset of the camera from the holder on x and z; Init swaps in the iPhone value
    /// before deriving the altitude range from it.
    /// </summary>
    [SerializeField] private float cameraDistance = 24;
    [SerializeField] private float cameraDistanceIPhone = 12;
    [SerializeField] private Vector3 targetPos;
    [SerializeField] private Vector3 prevPos;
    private Vector3 mapCenter;

    /// <summary>
    /// Altitude bounds for zoom: CalculateCoordinate maps zoomValue 100 to the low end and 0 to the
    /// high end.
    /// </summary>
    private float cameraPosLowEnd;
    private float cameraPosHighEnd;
    /// <summary>
    /// True while resetInGame's tween runs; panning, zooming, orbiting and Update all stand still
    /// until iTweenRotationFinished clears it.
    /// </summary>
    private bool rotatingToDefault;
    private bool scrollLock;

    /// <summary>
    /// Zoom multiplies each request by zoomSens; zoomValue is kept within 0..100 and starts at 50.
    /// </summary>
    private float zoomSens = 0.4f;
    private float zoomValue = 50;
    /// <summary>
    /// Pan speed scaled by 768 over the real screen height: 0.04 on a 768-pixel-high screen, 0.02
    /// on a 1536-high one.
    /// </summary>
    private float moveSensitivity = 0.04f*Const.ScreenHeight/Screen.height;

    /// <summary>
    /// Height offset used three ways: extra camera altitude on iPhone, the look-at point raised
    /// above the holder outside scene 0, and the lowering in EnableAutoRotate that cancels that
    /// raise.
    /// </summary>
    private static float _iPhoneZDelta = 2;

    [SerializeField] private Vector3 defaultGamePosition;
    [SerializeField] private Vector3 defaultMenuPosition = new Vector3(0, 0, 25.1f);
    public static float DefaultMenuFoV = 60;

    private float defaultGameCameraNear = 2;
    private float defaultMenuCameraNear = 1;

    /// <summary>
    /// Keeps Update idle until Init has run.
    /// </summary>
    private bool notInited = true;

    /// <summary>
    /// Finds the component on the object named CameraHolder when Awake has not set it; if no such
    /// object exists, GetComponent is called on null and throws, which Get catches.
    /// </summary>
    private static CameraGame Inst
    {
        get
        {
            if(_inst == null)
                _inst = GameObject.Find("CameraHolder").GetComponent<CameraGame>();
            return _inst;
        }
        set { _inst = value; }
    }

    /// <summary>
    /// While set, AdjustTargetPos ignores pan input; the end-of-game orbit turns it on and
    /// DisableAutoRotate turns it off.
    /// </summary>
    public static bool ScrollLock
    {
        get { return Inst.scrollLock; }
        set { Inst.scrollLock = value; }
    }

    public static Vector3 DefaultMenuPosition
    {
        get { return Inst.defaultMenuPosition; }
    }

    void Awake()
    {
        Inst = this;
        myTransform = transform;
        cameraTransform = myTransform.Find("Camera");
        cameraTarget = myTransform.Find("Target");
        // Needs a Game object with a Light child under the same root; otherwise the chained Find
        // is called on null and throws.
        lightTransform = Inst.myTransform.root.Find("Game").Find("Light");

        GameObject skybox = GameObject.Find("CameraSkyBox");
        Camera cam = skybox.GetComponent<Camera>();
        // The sky-box camera gets a fixed 21-degree field of view, separate from the game camera.
        cam.fieldOfView = 21;
        // The game camera is set up for the map once it is loaded.
        EventManager.onMapLoadFinished += Init;
    }

    private float targetZoom = 50;

    public void Init()
    {
        if(Main.IsIphoneVersion)
            cameraDistance = cameraDistanceIPhone;

        // The range follows the camera distance: desktop 24 gives 9.6 to 72, and iPhone 12 gives
        // 2.4 to 30.
        cameraPosLowEnd = cameraDistance * (!Main.IsIphoneVersion ? 0.4f : 0.2f);
        cameraPosHighEnd = cameraDistance * (!Main.IsIphoneVersion ? 3f : 2.5f);
        // At the starting zoomValue of 50 this is 2500 × 62.4 / 10000 + 9.6 = 25.2 on desktop.
        float altitude = CalculateCoordinate(cameraPosHighEnd, cameraPosLowEnd);
        // The desktop default is (-24, 25.2, 24), a diagonal offset from the holder; iPhone adds
        // _iPhoneZDelta to the height.
        defaultGamePosition = new Vector3(-cameraDistance, altitude + (!Main.IsIphoneVersion ? 0:_iPhoneZDelta), cameraDistance);

        cameraTransform.localPosition = defaultGamePosition;

        // Must come after defaultGamePosition is set, because in game scenes SetDefaultConfig
        // writes that value to the camera.
        SetDefaultConfig();
        UpdateInternalDisposition();

        mapCenter = new Vector3(Map.Width/2f, 0, Map.Length/2f);
        setPosition(mapCenter);
        // Making targetPos equal the holder position keeps Update from moving the holder on the
        // first frame.
        targetPos = mapCenter;

        notInited = false;
        EventManager.onWin += OnWinGame;
        EventManager.onLoose += OnLoseGame;
        EventManager.onHUDWakedUp += RotateAtLevelStart;
    }

    public void SetDefaultConfig()
    {
        // Scene index 0 gets the menu light angle, a near clip plane of 1 and the menu camera
        // offset; any other scene gets the game setup.
        if(Application.loadedLevel == 0)
        {
            lightTransform.eulerAngles = new Vector3(164, 24, 0);
            cameraTransform.gameObject.camera.near = defaultMenuCameraNear;
            Inst.cameraTransform.localPosition = DefaultMenuPosition;
        }
        else
        {
            lightTransform.eulerAngles = new Vector3(45, 45, 0);
            cameraTransform.gameObject.camera.near = defaultGameCameraNear;
            Inst.cameraTransform.localPosition = defaultGamePosition;
        }
    }

    public static void setPosition(Vector3 pos)
    {
        Inst.myTransform.position = pos;
    }

    /// <summary>
    /// Pans along the level target's right and forward axes, so movement follows the camera's
    /// heading without climbing. For example, dx 10 at sensitivity 0.04 moves the target 0.4 units
    /// right. The result is clamped to 0..Map.Width on x and 0..Map.Length on z, and Update then
    /// carries the holder there.
    /// </summary>
    public static void AdjustTargetPos(float dx, float dz)
    {
        if(Inst.rotatingToDefault || Inst.scrollLock)
            return;

        var move = Inst.cameraTarget.right*dx*Inst.moveSensitivity +
                   Inst.cameraTarget.forward*dz* Inst.moveSensitivity;
        Inst.targetPos += move;

        int mapwidth = Map.Width;
        int maplength = Map.Length;

        if(Inst.targetPos.x < 0)
            Inst.targetPos.x = 0;
        else if(Inst.targetPos.x > mapwidth)
            Inst.targetPos.x = mapwidth;

        if(Inst.targetPos.z < 0)
            Inst.targetPos.z = 0;
        else if(Inst.targetPos.z > maplength)
            Inst.targetPos.z = maplength;
    }
    
    /// <summary>
    /// Sets x and z, keeps the current height, and moves the holder at once instead of leaving it
    /// to Update.
    /// </summary>
    public static void AdjustTargetPosTo(Vector3 position)
    {
        Inst.targetPos = new Vector3(position.x, Inst.targetPos.y, position.z);
        Inst.myTransform.position = Inst.targetPos;
    }

    /// <summary>
    /// None of the per-frame steps here use Time.deltaTime, so they keep advancing while
    /// EnableAutoRotate or RotateAtLevelStart hold Time.timeScale at 0.
    /// </summary>
    void Update()
    {
        if(notInited || rotatingToDefault || Application.loadedLevel == 0)
            return;

        if(autoRotateEnabled)
            rotate(autoRotateSpeed);

        // The holder stays still during the level-start spin. During the auto orbit it eases a
        // tenth of the remaining gap per frame; otherwise it jumps straight to targetPos.
        if(targetPos != myTransform.position && !isRotatedAtLoading)
        {
            if (autoRotateEnabled)
            {
                var delta = targetPos - myTransform.position;
                // A squared distance of 0.0001 is a gap of 0.01 units; below that the holder snaps
                // into place.
                if(delta.sqrMagnitude>0.0001f)
                    myTransform.position += delta*0.1f;
                else
                    myTransform.position = targetPos;
            }
            else
            {
                myTransform.position = targetPos;
            }

            UpdateInternalDisposition();
        }
        // While the gap exceeds 0.005, a tenth of it is passed to Zoom, otherwise the whole gap.
        // Zoom scales by zoomSens again, so each eased frame moves zoomValue by 4% of the gap:
        // going from 50 toward 75, the first step is 1.
        if(autoRotateEnabled && targetZoom != zoomValue)
        {
            var delta = targetZoom - zoomValue;
            if (delta > 0.005f)
                Zoom(delta*0.1f);
            else
                Zoom(delta);
        }
        // The start spin slows linearly: each frame adds 1.6 to the counter and turns 1.6 × (1 −
        // counter / 720) degrees. It ends after 450 frames, having turned about 359 degrees.
        if(isRotatedAtLoading)
        {
            currentRotationDuration += rotationSpeed;
            rotate(rotationSpeed*(1 - (currentRotationDuration/rotationDuration)));
            if(currentRotationDuration >= rotationDuration)
            {
                currentRotationDuration = 0;
                isRotatedAtLoading = false;
                if(EventManager.onInitialRotationFinished != null)
                    EventManager.onInitialRotationFinished();
            }
        }
    }

    #region rotate

    private float currentRotationDuration;
    private float rotationDuration = 720;
    private float rotationSpeed = 1.6f;

    /// <summary>
    /// The auto orbit turns 0.1 degrees per frame, so a full circle takes 3600 frames.
    /// </summary>
    private float autoRotateSpeed = 0.1f;

    /// <summary>
    /// Ends the start spin early and begins the in-game reset tween.
    /// </summary>
    public static void StopRotation()
    {
        Inst.isRotatedAtLoading = false;
        resetInGame();
    }

    /// <summary>
    /// Orbits the camera about world up through the level target, then re-aims it; does nothing
    /// during a reset.
    /// </summary>
    public static void rotate(float amount)
    {
        if(Inst.rotatingToDefault)
            return;
        Inst.cameraTransform.RotateAround(Inst.cameraTarget.position, Vector3.up, amount);
        Inst.UpdateInternalDisposition();
    }

    #endregion

    /// <summary>
    /// Zoom(10) adds 4 to zoomValue after the zoomSens scaling. The value is clamped to 0..100,
    /// then only the camera height is recomputed, keeping its x and z, before re-aiming.
    /// </summary>
    public static void Zoom(float amount)
    {
        if(Inst.rotatingToDefault)
            return;
        amount *= Inst.zoomSens;
        Inst.zoomValue += amount;
        if(Inst.zoomValue > 100)
            Inst.zoomValue = 100;
        else if(Inst.zoomValue < 0)
            Inst.zoomValue = 0;
        float altitude = CalculateCoordinate(Inst.cameraPosHighEnd, Inst.cameraPosLowEnd);
        Inst.cameraTransform.localPosition = new Vector3(Inst.cameraTransform.localPosition.x, altitude +
            (!Main.IsIphoneVersion?0:_iPhoneZDelta), Inst.cameraTransform.localPosition.z);
        Inst.UpdateInternalDisposition();
    }

    /// <summary>
    /// Tweens the camera's world position to the given point over 1.3 seconds.
    /// </summary>
    public static void setAnchor(Vector3 position)
    {
        iTween.MoveTo(Inst.cameraTransform.gameObject, iTween.Hash(
            "position", position,
            "time", 1.3f,
            "oncompletetarget", Inst.myTransform.gameObject));
    }

    /// <summary>
    /// Returns false in scene 0, when the camera already sits at its default local position, or
    /// while a reset runs; otherwise it starts two tweens and returns true. The camera tween
    /// ignores time scale and calls iTweenOnUpdate each step and iTweenRotationFinished at the end,
    /// both on the holder. The holder tween moves toward the map centre over 1.3 seconds.
    /// </summary>
    public static bool resetInGame()
    {
        if(Application.loadedLevel == 0)
            return false;

        bool movementStarted = false;

        Vector3 dest = Inst.defaultGamePosition;
        if(Inst.cameraTransform.localPosition != dest && !Inst.rotatingToDefault)
        {
            iTween.MoveTo(Inst.cameraTransform.gameObject, iTween.Hash(
                "position", Inst.defaultGamePosition,
                "time", 1,
                "islocal", true,
                "oncompletetarget", Inst.myTransform.gameObject,
                "oncomplete", "iTweenRotationFinished",
                "onupdate", "iTweenOnUpdate",
                "onupdatetarget", Inst.myTransform.gameObject,
                "ignoretimescale",true));
            iTween.MoveTo(Inst.myTransform.gameObject, iTween.Hash(
                "position", (Inst.mapCenter),
                "time", 1.3f
            ));
            // Cleared by iTweenRotationFinished; until then Update leaves the holder to its tween.
            Inst.rotatingToDefault = true;
            movementStarted = true;
        }
        return movementStarted;
    }

    /// <summary>
    /// Menu counterpart: tweens the camera to the menu offset with per-step re-aiming and returns
    /// whether it started. It has no completion callback and leaves rotatingToDefault unset, so the
    /// other camera calls stay active meanwhile.
    /// </summary>
    public static bool resetInMenu()
    {
        bool movementStarted = false;
        Vector3 dest = DefaultMenuPosition;
        if(Inst.cameraTransform.localPosition != dest && !Inst.rotatingToDefault)
        {
            iTween.MoveTo(Inst.cameraTransform.gameObject, iTween.Hash(
                "position", dest,
                "time", 1,
                "islocal", true,
                "oncompletetarget", Inst.myTransform.gameObject,
                "onupdate", "iTweenOnUpdate",
                "onupdatetarget", Inst.myTransform.gameObject,
                "ignoretimescale", true
            ));
            movementStarted = true;
        }
        return movementStarted;
    }

    /// <summary>
    /// iTween calls this method and iTweenRotationFinished by name on the holder, so both must keep
    /// these names.
    /// </summary>
    public void iTweenOnUpdate()
    {
        UpdateInternalDisposition();
    }

    /// <summary>
    /// Snaps the rig to the exact default pose, clears the reset flag, centres the holder and its
    /// target, and restores zoomValue to 50.
    /// </summary>
    public void iTweenRotationFinished()
    {
        Inst.cameraTransform.localPosition = defaultGamePosition;
        Inst.rotatingToDefault = false;
        Inst.myTransform.position = mapCenter;
        Inst.targetPos = Inst.mapCenter;
        zoomValue = 50;
        UpdateInternalDisposition();
    }

    /// <summary>
    /// Aims the camera at a pooled dummy transform placed at the holder, raised by _iPhoneZDelta
    /// outside scene 0. Then it copies only the camera's yaw to the level target, so pan directions
    /// stay horizontal.
    /// </summary>
    private void UpdateInternalDisposition()
    {
        var newTarget = ObjectPool.GetDummy();
        newTarget.position = myTransform.position;

        if(Application.loadedLevel != 0)
        {
            newTarget.position += Vector3.up*_iPhoneZDelta;
        }
        cameraTransform.LookAt(newTarget);
        cameraTarget.eulerAngles = new Vector3(0, cameraTransform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Quadratic in zoom: (100 − zoom)² × |high − low| / 10000 + low. zoomValue 100 yields low, 0
    /// yields high, and 75 yields 13.5 on desktop. If low exceeds high, the bounds are swapped and
    /// zoom mirrored, so zoomValue 100 still yields the low argument and 0 the high one.
    /// </summary>
    private static float CalculateCoordinate(float high, float low)
    {
        float buffZoomValue = Inst.zoomValue;
        if(low > high)
        {
            float temp = low;
            low = high;
            high = temp;
            buffZoomValue = 100 - buffZoomValue;
        }
        float zoomLine = 100 - buffZoomValue;

        float result = zoomLine*zoomLine*Mathf.Abs(high - low)/10000 + low;

        return result;
    }

    /// <summary>
    /// Returns the rig's camera, or null when resolving it throws, such as when no CameraHolder
    /// object exists.
    /// </summary>
    public static Camera Get()
    {
        try
        {
            return Inst.cameraTransform.gameObject.camera;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Starts the end-of-game orbit by lowering the holder's goal by _iPhoneZDelta.
    /// UpdateInternalDisposition adds that height back, so the camera ends up looking at
    /// targetPosition itself. Panning is locked and Time.timeScale set to 0, while Update's
    /// frame-based easing keeps running.
    /// </summary>
    public static void EnableAutoRotate(Vector3 targetPosition, float targetZoom)
    {
        Inst.autoRotateEnabled = true;
        Inst.targetPos = targetPosition - Vector3.up*_iPhoneZDelta;
        Inst.targetZoom = targetZoom;
        ScrollLock = true;
        Time.timeScale = 0;
    }
    public static void DisableAutoRotate()
    {
        Inst.autoRotateEnabled = false;
        ScrollLock = false;
    }
    /// <summary>
    /// On a win the orbit centres on the middle of the map at zoom 75, which is altitude 13.5 on
    /// desktop.
    /// </summary>
    private static void OnWinGame()
    {
        EnableAutoRotate(new Vector3(Map.Width*0.5f, 0, Map.Length*0.5f), 75);
    }

    /// <summary>
    /// On a loss the orbit centres on Map.RallyCell instead.
    /// </summary>
    private static void OnLoseGame()
    {
        EnableAutoRotate(new Vector3(Map.RallyCell.x, 0, Map.RallyCell.z), 75);
    }

    /// <summary>
    /// Places the camera at a fixed world pose, starts the frame-based spin in Update and pauses
    /// game time.
    /// </summary>
    private void RotateAtLevelStart()
    {
        Vector3 dest = new Vector3(-23, 14, 23);
        Vector3 angles = new Vector3(18, 135, 0);
        Inst.cameraTransform.position = dest;
        Inst.cameraTransform.eulerAngles = angles;
        isRotatedAtLoading = true;
        Time.timeScale = 0;
    }

    /// <summary>
    /// Starts true, so the spin runs from the first Update after Init even if RotateAtLevelStart
    /// has not been called.
    /// </summary>
    private bool isRotatedAtLoading = true;

	private bool autoRotateEnabled;
    private Vector3 autoRotateTargetPosition;

	private float autoRotateTargetZoom;
}
