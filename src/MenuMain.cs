/*
 * Main menu screen. On wake it restores normal time and takes a game logo from the pool, setting
 * its blinking children to loop. It takes a purchase robot hand only while some planet is
 * unbought, then fades the background after the frame. Showing sets _show, shows or initializes
 * the bunny, starts logo blinking and the move-in animation; hiding reverses these steps. Update
 * maps Escape to quitting and the Menu key to the options screen.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MenuMain : MainSceneSlidingMenu
{
    [SerializeField]
    private GameObject _purchaseRobotHandPrefab;

    [SerializeField]
    private GameObject _bunnyHandPrefab;

    [SerializeField]
    private GameObject _gameLogoPrefab;

    [SerializeField]
    private float _logoBlinkDuration = 1;

    [SerializeField]
    private float _logoBlinkInterval = 5;

    [SerializeField]
    private float _bunnyShowDelay = 2;

    private Container _gameLogo;

    private Container _purchaseRobotHand;
    private Container _bunnyHand;

    /// <summary>
    /// True from OnMenuShow until OnMenuHide; ShowBunny and the bunny coroutine check it so a
    /// hidden menu shows no hand.
    /// </summary>
    private bool _show;

    private List<IBlinkable> _gameLogoBlinkers;

    private BunnyManager.BunnyManagerWrapper Bunny
    {
        get { return UtilityContainer.Instance.BunnyManager; }
    }

    private void OnBunnyInitialized(object sender, EventArgs e)
    {
        ShowBunny();
    }

    private void ShowBunny()
    {
        // Two conditions must hold: the bunny manager is initialized and the menu is showing. The
        // method is called from OnMenuShow and from the Initialized event, so whichever comes
        // later does the work.
        if (!Bunny.IsBunnyInitialized)
        { return; }
        if (!_show)
        { return; }

        // The bunny hand is created once and reused on later shows.
        if (_bunnyHand == null)
        {
            if (_bunnyHandPrefab == null)
            { return; }

            _bunnyHand = ObjectPool.Get(_bunnyHandPrefab);
            _bunnyHand.WakeUp(myTransform, Vector3.zero);

            // Content is sized to the bunny texture plus 24 units on each axis; for example, a
            // 200×100 texture gives 224×124.
            _bunnyHand.myGameObject.GetComponent<RobotHand>().ContentSize = new Vector2(UtilityContainer.Instance.BunnyManager.Texture.width, UtilityContainer.Instance.BunnyManager.Texture.height) + new Vector2(24, 24);
            _bunnyHand.myGameObject.GetComponent<RobotHand>().ParentMenu = this;
        }

        StartCoroutine(BunnyShowCoroutine(_bunnyShowDelay, Bunny.ShowTime));
    }

    private IEnumerator BunnyShowCoroutine(float showDelay, float hideDelay)
    {
        yield return new WaitForSeconds(showDelay);
        // A menu hidden meanwhile shows no hand.
        if (!_show)
        { yield break; }

        _bunnyHand.myGameObject.GetComponent<RobotHand>().Show();

        if (_show)
        {
            yield return new WaitForSeconds(hideDelay);
        }

        _bunnyHand.myGameObject.GetComponent<RobotHand>().Hide();
    }

    private void HideBunny()
    {
        if (_bunnyHand != null)
        {
            _bunnyHand.myGameObject.GetComponent<RobotHand>().Hide();
        }
    }

    public override void WakeUp_DontCallMeManually()
    {
        // With timeScale at zero, the WaitForSeconds delays in this menu would never finish, so
        // the scale is reset to 1 first.
        Time.timeScale = 1;
        base.WakeUp_DontCallMeManually();

        if (_gameLogoPrefab != null)
        {
            // The logo of an earlier wake-up goes back before a new one is taken.
            if (_gameLogo != null) _gameLogo.ReturnToPool();
            _gameLogo = ObjectPool.Get(_gameLogoPrefab);
            _gameLogo.WakeUp(myTransform, new Vector3(512, 0, 0));

            // Keeps only the MonoBehaviours that implement IBlinkable and whose name contains
            // "blink" in any letter case.
            _gameLogoBlinkers = _gameLogo.myGameObject.GetComponentsInChildren<MonoBehaviour>().Where(x => x is IBlinkable).
                Where(x => x.name.ToLower().Contains("blink")).Cast<IBlinkable>().ToList();

            foreach (var blinker in _gameLogoBlinkers)
            {
                blinker.Blinker.BlinkDuration = _logoBlinkDuration;
                blinker.Blinker.BlinkInterval = _logoBlinkInterval;
                // Looped, so the logo keeps blinking until OnMenuHide calls StopBlink.
                blinker.Blinker.Looped = true;
            }
        }

        // The purchase hand exists only while some planet is unbought, and is null otherwise; the
        // hand of an earlier wake-up goes back first.
        if (_purchaseRobotHand != null) _purchaseRobotHand.ReturnToPool();
        _purchaseRobotHand = null;
        if (!PurchaseManager.IsAllPlanetsPurchased())
        {
            _purchaseRobotHand = ObjectPool.Get(_purchaseRobotHandPrefab);
            _purchaseRobotHand.WakeUp(myTransform, Vector3.zero);
        }

        StartCoroutine(BackgroundFadeCoroutine());
    }

    private IEnumerator BackgroundFadeCoroutine()
    {
        // WaitForEndOfFrame delays the fade until after this frame has rendered.
        yield return new WaitForEndOfFrame();

        myGUI.FadeBackground(1, 0);
        myGUI.FadeBackground(0.7f);
    }

    /// <summary>
    /// Does not call base.PostWakeUp; it only resets the game camera for menu use.
    /// </summary>
    protected override void PostWakeUp()
    {
        CameraGame.resetInMenu();
    }

    protected override void OnMenuShow()
    {
        _show = true;

        // If the manager is not ready yet, ShowBunny returns early and the Initialized handler
        // below retries.
        ShowBunny();

        if (!Bunny.IsBunnyInitialized)
        {
            // Subscribed before Initialize, so a completion raised during the Initialize call is
            // still caught.
            Bunny.Initialized += OnBunnyInitialized;
            Bunny.Initialize(Strings.Language.ToString().ToLower(), false);
        }

        if (_gameLogoBlinkers != null)
        {
            // Blinking starts two seconds after the menu shows.
            StartCoroutine(LogoBlinkCoroutine(2));
        }

        _gameLogo.myGameObject.GetComponentInChildren<Animation>().Play("GameLogoMoveIn");

        if (_purchaseRobotHand != null)
        {
            _purchaseRobotHand.myGameObject.GetComponent<RobotHand>().Show();
        }

        base.OnMenuShow();
    }

    protected override void OnMenuHide()
    {
        // Unsubscribed so that an initialization finishing after hide cannot show the bunny.
        Bunny.Initialized -= OnBunnyInitialized;

        _show = false;

        HideBunny();

        foreach (var blinker in _gameLogoBlinkers)
        {
            blinker.Blinker.StopBlink(0);
        }

        _gameLogo.myGameObject.GetComponentInChildren<Animation>().Play("GameLogoMoveOut");

        if (_purchaseRobotHand != null)
        {
            _purchaseRobotHand.myGameObject.GetComponent<RobotHand>().Hide();
        }

        base.OnMenuHide();
    }

    private IEnumerator LogoBlinkCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        foreach (var blinker in _gameLogoBlinkers)
        {
            blinker.Blinker.Blink(0);
        }
    }

    public override void Command(Hashtable args)
    {
    }

    void Update()
    {
        // Keys are handled only while the main menu is the active menu.
        if (myGUI.IsActiveMenu("MenuMain"))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
            else if (Input.GetKeyDown(KeyCode.Menu))
            {
                myGUI.HideMenu("MenuMain");
                myGUI.ShowMenu("OptionsMain");
            }
        }
    }
}
