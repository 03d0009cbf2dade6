/*
 * Runs the credits screen. On show it fades in pooled noise and frame images, spawns the credits,
 * the titles and two logo images, and turns on a scan line; on hide it returns all of them and
 * turns the line off. While shown, Update moves the line and the credits by their speeds each
 * frame, wraps each between its own limits and keeps the titles and logos at fixed offsets from
 * the credits. Escape goes back to the main menu.
 */
using UnityEngine;
using System.Collections;


public class MenuCredits : MenuBase
{
    public static CreditsPreceeder Preceeder = CreditsPreceeder.MainMenu;

    public GameObject screenNoisePrefab;
    public GameObject screenFramePrefab;
    public GameObject creditsPrefab;
    public GameObject creditsTitlePrefab;
    public GameObject totalDefenceImagePrefab;
    public GameObject lansaRixImagePrefab;

    Container screenNoise;
    Container screenFrame;
    Container credits;
    Container creditsTitles;
    Container totalDefenceImage;
    Container lansaRixImage;

    Transform screenLineTransform;
    Renderer screenLineRenderer;

    /// <summary>
    /// The scan line moves this many units per second and wraps between the min and max Y below.
    /// </summary>
    public float screenLineSpeedY = 200.0f;
    public float screenLineMinY = -100f;
    public float screenLineMaxY = 868f;

    /// <summary>
    /// Credits move this many units per second; the titles and logos follow them.
    /// </summary>
    public float creditsSpeedY = 150.0f;
    public float creditsMinY = -300f;
    public float creditsMaxY = 1300f;

    public float gameImageOffset = 100f;
    public float lansaRixImageOffset = 200f;

    /// <summary>
    /// True only between show and hide; Update returns at once otherwise, as the pooled parts exist
    /// only in that span.
    /// </summary>
    bool _enabled = false;

    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();

        // The scan line is a child named Line, found once and kept hidden until the menu shows.
        screenLineTransform = myTransform.Find("Line");
        screenLineRenderer = screenLineTransform.GetComponent<Renderer>();
        screenLineRenderer.enabled = false;
    }



    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        _enabled = true;
        screenNoise = ObjectPool.Get(screenNoisePrefab);
        screenNoise.WakeUp(myTransform.position);
        screenNoise.Image.SetAlpha(0);
        // Starting at alpha 0 lets the fade to 1 show it appearing.
        screenNoise.Image.Fader.Fade(1, 1);

        screenFrame = ObjectPool.Get(screenFramePrefab);
        screenFrame.Image.SetImageSize(Const.ScreenSizeNormalized);

        if (screenFrame != null)
        {
            screenFrame.WakeUp(myTransform, Vector3.zero);
            screenFrame.Image.SetAlpha(0);
            screenFrame.Image.Fader.Fade(1, 1);
        }

        credits = ObjectPool.Get(creditsPrefab);
        // Credits start at the bottom limit; the logos start at their offsets above it until the
        // first Update moves them into the scrolling layout.
        credits.WakeUp(myTransform.position + new Vector3(0, creditsMinY, 0));

        creditsTitles = ObjectPool.Get(creditsTitlePrefab);
        creditsTitles.WakeUp(myTransform.position + new Vector3(0, creditsMinY, 0));

        totalDefenceImage = ObjectPool.Get(totalDefenceImagePrefab);
        totalDefenceImage.WakeUp(myTransform.position + new Vector3(0, creditsMinY + gameImageOffset, 0));

        lansaRixImage = ObjectPool.Get(lansaRixImagePrefab);
        lansaRixImage.WakeUp(myTransform.position + new Vector3(0, creditsMinY + lansaRixImageOffset, 0));

        if (buttons != null && buttons.Length > 0 && buttons[0] != null)
        {
            buttons[0].WakeUp(myTransform, Vector3.zero);
        }

        screenLineRenderer.enabled = true;

        // The menu is centred on screen after its parts are spawned.
        myTransform.position = new Vector3(Const.ScreenWidth / 2f, Const.ScreenHeight / 2f);
    }

    protected override void OnMenuHide()
    {
        if (screenLineRenderer != null)
        {
            screenLineRenderer.enabled = false;
        }

        _enabled = false;

        if (screenNoise != null)
        {
            screenNoise.ReturnToPool();
            screenNoise = null;
        }

        if (screenFrame != null)
        {
            screenFrame.ReturnToPool();
            screenFrame = null;
        }

        if (credits != null)
        {
            credits.ReturnToPool();
            credits = null;
        }

        if (creditsTitles != null)
        {
            creditsTitles.ReturnToPool();
            creditsTitles = null;
        }

        if (lansaRixImage != null)
        {
            lansaRixImage.ReturnToPool();
            lansaRixImage = null;
        }

        if (totalDefenceImage != null)
        {
            totalDefenceImage.ReturnToPool();
            totalDefenceImage = null;
        }


        if (buttons != null && buttons.Length > 0 && buttons[0] != null)
        {
            buttons[0].Disable();
        }

        base.OnMenuHide();
    }

    public override void Command(Hashtable args) { }

    public void Update()
    {
        if (!_enabled)
            return;

        Vector3 newPosition = screenLineTransform.position;
        // At 60 frames per second the offset is about 200 * 0.0167 = 3.3, so a line at y 866 would
        // pass 868 and jump back to -100.
        float offsetY = screenLineSpeedY * Time.deltaTime;
        if (newPosition.y + offsetY > screenLineMaxY)
        {
            newPosition.y = screenLineMinY;
        }
        else
        {
            // Reached when the step still leaves the line below the minimum, e.g. with a negative
            // speed; the line then jumps to the top.
            if (newPosition.y + offsetY < screenLineMinY)
            {
                newPosition.y = screenLineMaxY;
            }
            else
            {
                newPosition.y += offsetY;
            }
        }
        screenLineTransform.position = newPosition;

        newPosition = credits.myTransform.position;
        offsetY = creditsSpeedY * Time.deltaTime;
        if (newPosition.y + offsetY > creditsMaxY)
        {
            newPosition.y = creditsMinY;
        }
        else
        {
            if (newPosition.y + offsetY < creditsMinY)
            {
                newPosition.y = creditsMaxY;
            }
            else
            {
                newPosition.y += offsetY;
            }
        }
        credits.myTransform.position = newPosition;
        // Titles sit 70 below the credits; each logo sits 770 plus its own offset above them, e.g.
        // the game image at y + 870 with the default offset of 100.
        creditsTitles.myTransform.position = newPosition + new Vector3(0, -70, 0);
        totalDefenceImage.myTransform.position = new Vector3(newPosition.x, newPosition.y + gameImageOffset + 770, newPosition.z);
        lansaRixImage.myTransform.position = new Vector3(newPosition.x, newPosition.y + lansaRixImageOffset + 770, newPosition.z);

        // The Escape key closes the credits and shows the main menu directly.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            myGUI.HideMenu("MenuCredits");
            myGUI.ShowMenu("MenuMain");
        }
    }
}
