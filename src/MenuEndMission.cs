/*
 * Builds the end-of-mission screen from pooled prefabs. After wake-up it clears the blocking menus
 * and, depending on the game state, fills either the win set or the lose set at its positions,
 * hiding itself for any other state. Hibernate returns every spawned instance before the base
 * class runs. On show, the iPhone build moves and shrinks the menu, and the end-mission event is
 * raised.
 */
using UnityEngine;
using System.Collections;

public class MenuEndMission : MenuBase
{
    public GameObject[] winPrefabs;
    public GameObject[] loosePrefabs;

    public Vector2[] winPositions;
    public Vector2[] loosePositions;

    /// <summary>
    /// Slot k holds the instance for prefab k, or null where that prefab was missing or skipped.
    /// </summary>
    Container[] winInstances;
    Container[] looseInstances;


    public GameObject LoserCookieTextBoxPrefab;

    Container _loserCookieTextBox;

    public Vector3 LoserCookiePosition = Vector3.zero;


    public override void Hibernate_DontCallMeManually()
    {
        destroyInstances(winInstances);
        destroyInstances(looseInstances);

        base.Hibernate_DontCallMeManually();
    }

    protected override void PostWakeUp()
    {
        base.PostWakeUp();
        MenuBase.ClearBlockingMenus();
        switch (GamePlay.State)
        {
            case GameState.Win:
                showWinScreen();
                break;
            case GameState.Loose:
                showLooseScreen();
                break;
            default:
                Hide();
                break;
        }
    }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        if (Main.IsIphoneVersion)
        {
            myTransform.localPosition = new Vector3(512, 332);
            // Scaling only from exactly one keeps later shows from shrinking it again: 1 becomes
            // 0.75 once.
            if (myTransform.localScale == Vector3.one)
            {
                myTransform.localScale = Vector3.one * 0.75f;
                Const.ScaleChildren(1.0f, myTransform, myTransform);
            }
        }

        // Raised only when a handler is attached.
        if (EventManager.onMenuEndMission != null)
            EventManager.onMenuEndMission();
    }

    public void showWinScreen()
    {
        instantiatePrefabs(winPrefabs, winPositions, out winInstances);
    }

    public void showLooseScreen()
    {
        instantiatePrefabs(loosePrefabs, loosePositions, out looseInstances);
    }

    private void instantiatePrefabs(GameObject[] prefabs, Vector2[] prefabPositions, out Container[] instances)
    {
        // Prefabs and positions must pair one to one; on a length mismatch or a null array nothing
        // is spawned and instances is null.
        if (prefabs != null && prefabPositions != null && prefabs.Length == prefabPositions.Length)
        {
            instances = new Container[prefabs.Length];
            for (int k = 0; k < instances.Length; k++)
            {
                // Lightweight and iPhone builds leave the fifth win slot empty.
                if ((Main.IsLightweightVersion || Main.IsIphoneVersion) && GamePlay.State == GameState.Win && k == 4)
                    continue;

                Container instance;
                if (prefabs[k] != null)
                {
                    instance = ObjectPool.Get(prefabs[k]);
                    instance.WakeUp(myTransform, new Vector3(prefabPositions[k].x, prefabPositions[k].y, 0));
                    if (instance.Button != null)
                    {
                        // Each spawned button gets this menu as its parent menu.
                        instance.Button.SetParentMenu(this);
                    }
                }
                else
                {
                    instance = null;
                }
                instances[k] = instance;
            }
        }
        else
        {
            instances = null;
        }
    }

    /// <summary>
    /// Returns each live instance and clears its slot, so a second call returns nothing.
    /// </summary>
    private void destroyInstances(Container[] instances)
    {
        if (instances != null)
        {
            for (int k = 0; k < instances.Length; k++)
            {
                if (instances[k] != null)
                {
                    instances[k].ReturnToPool();
                    instances[k] = null;
                }
            }
        }
    }

    public override void Command(Hashtable args)
    {

    }
}
