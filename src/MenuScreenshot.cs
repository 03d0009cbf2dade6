/*
 * Takes a screenshot when the menu wakes up, centres the menu and places pooled prefab containers
 * on it. It also fills a static share text with a localized format string that contains the total
 * score. OnGUI draws that text as an editable area of up to 140 characters, scaled from the design
 * resolution to the real screen. Edits are written back to the static field, where the share
 * buttons read them. Hibernating returns the pooled containers, and if the end-mission flag is
 * set, the end-mission menu reopens.
 */
using System;
using UnityEngine;

public class MenuScreenshot : MenuBase
{
    /// <summary>
    /// Parallel to commonPositions: both must be non-null and the same length, or no prefab is
    /// instantiated.
    /// </summary>
    public GameObject[] commonPrefabs;
    public Vector2[] commonPositions;
    
    //prefab instances
    private Container[] commonInstances;
    public Rect inputTextboxPosition;
    /// <summary>
    /// The string with this id is the format for the share text, and the total score goes in as
    /// argument {0}.
    /// </summary>
    public int PostedTextStringId = 540; 
    public string inputTextboxName = "fbtext";
    /// <summary>
    /// Static so the share buttons can read it without a menu reference; null until the first
    /// wake-up.
    /// </summary>
    public static string textToSend = null;
    
    public Font SomeNiceFont;
    
    private static int _callIndex;
    /// <summary>
    /// Recomputed on every OnGUI call from inputTextboxPosition.
    /// </summary>
    private Rect _currentInputTextBoxRect;


    public override void Init_DontCallMeManually()
    {
        // InitialPosition.y is left at its configured value; only x is centred.
        InitialPosition.x = Const.ScreenWidth / 2f; 
        FinalOnscreenPosition.x = Const.ScreenWidth / 2f;
        FinalOnscreenPosition.y = Const.ScreenHeight / 2f;

        base.Init_DontCallMeManually();
    }

    protected override void PostHibernate()
    {
        base.PostHibernate();

        // The flag is cleared before the end-mission menu opens, so it takes effect once.
        if (ButtonMenuEndMissionScreenshot.ShowMenuEndMission)
        {
            ButtonMenuEndMissionScreenshot.ShowMenuEndMission = false;
            myGUI.ShowMenu("MenuEndMission");
        }
    }

    protected override void PostWakeUp()
    {
         
        _callIndex++;

        myTransform.position = new Vector3(Const.ScreenWidth/2f, Const.ScreenHeight/2f, 0f);

        // The picture to share is the screen as the end menu left it.
        Application.CaptureScreenshot(Const.ScreenshotName);

        // This replaces commonInstances; Hibernate returns the previous ones to the pool.
        instantiatePrefabs(commonPrefabs, commonPositions, out commonInstances);

        // The cast truncates the score, so a total of 1234.7 shows as 1234.
        textToSend = String.Format(Strings.Get(PostedTextStringId), (int)GamePlay.GameScores.getTotalScores());
    }
    
    /// <summary>
    /// A null prefab slot gives a null entry, so indices keep matching positions; null or
    /// mismatched arrays give a null result.
    /// </summary>
    private void instantiatePrefabs(GameObject[] prefabs, Vector2[] prefabPositions, out Container[] instances)
    {
        if (prefabs != null && prefabPositions != null && prefabs.Length == prefabPositions.Length)
        {
            instances = new Container[prefabs.Length];
            
            for (int i = 0; i < instances.Length; i++)
            {
                if (prefabs[i] != null)
                {
                    Container instance = ObjectPool.Get(prefabs[i]);
                    // The instance goes under this menu's transform at the configured x and y,
                    // with z 0.
                    instance.WakeUp(transform, new Vector3(prefabPositions[i].x, prefabPositions[i].y, 0));
                    if (instance.Button != null)
                    {
                        instance.Button.SetParentMenu(this);
                    }

                    instances[i] = instance;
                }
                else
                {
                    instances[i] = null;
                }
            }
        }
        else
        {
            instances = null;
        }
    }
    
    /// <summary>
    /// Each slot is cleared after its return, so a second call does not return an instance twice.
    /// </summary>
    private void destroyInstances(Container[] instances)
    {
        if (instances != null)
        {
            for (int i = 0; i < instances.Length; i++)
            {
                if (instances[i] != null)
                {
                    instances[i].ReturnToPool();
                    instances[i] = null;
                }
            }
        }
    }

    public override void Command(System.Collections.Hashtable args)
    {
    }

    public override void Hibernate_DontCallMeManually()
    {
        base.Hibernate_DontCallMeManually();
        destroyInstances(commonInstances);
    }

    void OnGUI()
    {
        // Maps design units to pixels: if Const.ScreenWidth is 960 and Screen.width is 1920, an x
        // of 100 becomes 200.
        _currentInputTextBoxRect.x = inputTextboxPosition.x/Const.ScreenWidth*Screen.width; 
        _currentInputTextBoxRect.y = inputTextboxPosition.y/Const.ScreenHeight*Screen.height;
        _currentInputTextBoxRect.width = inputTextboxPosition.width/Const.ScreenWidth*Screen.width; 
        _currentInputTextBoxRect.height = inputTextboxPosition.height/Const.ScreenHeight*Screen.height;

        // Names the next control so focus can target the text area by inputTextboxName.
        GUI.SetNextControlName(inputTextboxName);
        
        // A new style copied from the skin's text area, with only the font replaced, is built on
        // every GUI call.
        textToSend = GUI.TextArea(_currentInputTextBoxRect,
                                  textToSend,
                                  140,
                                  new GUIStyle(GUI.skin.textArea) { font = SomeNiceFont });

    }
}
