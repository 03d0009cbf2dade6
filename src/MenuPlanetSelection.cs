/*
 * Drives the planet-selection menu. Wake-up takes two robot-hand containers from the pool, and the
 * menu shows and hides them along with itself. Each show makes the skills button blink if points
 * remain and not every skill is maxed. Every frame it pins the game camera to the menu pose and
 * sends Escape to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MenuPlanetSelection : MainSceneSlidingMenu
{
    public static MenuPlanetSelection Instance;

    [SerializeField]
    private GameObject _starsHandPrefab;

    [SerializeField]
    private GameObject _purchaseStarsHandPrefab;

    private Container _starsHand;
    private Container _purchaseStarsHand;

    private Blinker _skillsButtonBlinker;

    void OnEnable()
    {
        // Instance is set only while enabled, so readers must allow null.
        Instance = this;
    }

    void OnDisable()
    {
        Instance = null;
    }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        IsActive = true;

        if (_starsHand != null)
        {
            _starsHand.myGameObject.GetComponent<RobotHand>().Show();
        }

        if(_purchaseStarsHand != null)
        {
            _purchaseStarsHand.myGameObject.GetComponent<RobotHand>().Show();
        }

        if (this._skillsButtonBlinker == null)
        {
            // Index 1 of the bottom slider is taken as the skills button; its blinker is looked up
            // once and cached.
            this._skillsButtonBlinker = BottomSlider.Buttons.ToList()[1].myGameObject.GetComponent<BlinkingButton>().Blinker;
        }
        
        // Stopping first leaves the button still when no point can be spent.
        this._skillsButtonBlinker.StopBlink(0);

        if (GamePlay.SkillManager.SkillPoints > 0 && !GamePlay.SkillManager.AreAllSkillsMaxed())
        {
            this._skillsButtonBlinker.Blink(0);
        }
    }

    protected override void OnMenuHide()
    {
        base.OnMenuHide();
        IsActive = false;

        if (_starsHand != null)
        {
            _starsHand.myGameObject.GetComponent<RobotHand>().Hide();
        }

        if (_purchaseStarsHand != null)
        {
            _purchaseStarsHand.myGameObject.GetComponent<RobotHand>().Hide();
        }
    }

    protected override void PostWakeUp()
    {
        // The hands of an earlier wake-up go back before new ones are taken.
        if (_starsHand != null) _starsHand.ReturnToPool();
        if (_purchaseStarsHand != null) _purchaseStarsHand.ReturnToPool();
        if (_starsHandPrefab != null)
        {
            // Each hand is parented to this menu at its local origin.
            _starsHand = ObjectPool.Get(_starsHandPrefab);
            _starsHand.WakeUp(myTransform, Vector3.zero);
        }

        if (_purchaseStarsHandPrefab != null)
        {
            _purchaseStarsHand = ObjectPool.Get(_purchaseStarsHandPrefab);
            _purchaseStarsHand.WakeUp(myTransform, Vector3.zero);
        }
    }

    public override void Command(System.Collections.Hashtable args)
    {
    }

    public override void ProcessTouch(Vector2 pos, TouchPhase phase)
    {
    }

    void Update()
    {
        // This runs every frame while the component is enabled, even when the menu is not active.
        CameraGame.Get().transform.position = CameraGame.DefaultMenuPosition;
        CameraGame.Get().fieldOfView = CameraGame.DefaultMenuFoV;

        if (myGUI.IsActiveMenu("MenuPlanets") && Input.GetKeyDown(KeyCode.Escape))
        {
            myGUI.HideMenu("MenuPlanets");
            myGUI.ShowMenu("MenuMain");
        }
    }
}
