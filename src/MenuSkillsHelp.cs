/*
 * A help menu that, on each wake-up, pulls its listed prefabs from the pool, places them at
 * matching local positions and binds any buttons among them to itself. On hibernate it returns
 * them to the pool; focus loss hides it as the flag describes.
 */
using System.Collections;
using UnityEngine;

public sealed class MenuSkillsHelp : MenuBase
{
    public GameObject[] commonPrefabs;
    public Vector2[] commonPositions;
    private Container[] commonInstances;

    /// <summary>
    /// The first focus loss after each wake up is ignored; later ones hide the menu.
    /// </summary>
    private bool first;

    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
    }

    public override void Hibernate_DontCallMeManually()
    {
        destroyInstances(commonInstances);
        base.Hibernate_DontCallMeManually();
    }

    protected override void PostWakeUp()
    {
        base.PostWakeUp();
        instantiatePrefabs(commonPrefabs, commonPositions, out commonInstances); 
        first = true;
    }
    
    protected override void processFocusLoss()
    {
        if (!first)
        {
            Hide();
        }
        else
        {
            first = false;
        }
    }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
    }

    private void instantiatePrefabs(GameObject[] prefabs, Vector2[] prefabPositions, out Container[] instances)
    {
        // Both arrays must be non-null and equal in length; otherwise nothing is placed and
        // instances is null. For example, three prefabs with two positions place none.
        if (prefabs != null && prefabPositions != null && prefabs.Length == prefabPositions.Length)
        {
            instances = new Container[prefabs.Length];
            for (int i = 0; i < instances.Length; ++i)
            {
                // A null prefab leaves a null slot, which keeps slot i matched to position i.
                var instance = prefabs[i] != null ? ObjectPool.Get(prefabs[i]) : null;
                if (instance != null)
                {
                    instance.WakeUp(myTransform, new Vector3(prefabPositions[i].x, prefabPositions[i].y, 0));

                    if (instance.Button != null)
                    {
                        // Binding points the button's parent menu at this help menu.
                        instance.Button.SetParentMenu(this);
                    }
                }

                instances[i] = instance;
            }
        }
        else
            instances = null;
    }

    private void destroyInstances(Container[] instances)
    {
        if (instances != null)
        {
            for (int i = 0; i < instances.Length; ++i)
            {
                if (instances[i] != null)
                {
                    instances[i].ReturnToPool();
                    // Clearing the slot keeps a second hibernate from returning the same container
                    // twice.
                    instances[i] = null;
                }
            }
        }
    }

    public override void Command(Hashtable args)
    {
    }

}
