/*
 * Builds a block of pooled content under its own transform on wake-up: an optional background, a
 * set of buttons and a set of static items, each placed from paired prefab and position lists.
 * Hibernate returns all of it to the pool. The menu set through ParentMenu reaches every button,
 * both those already spawned and those spawned later. Fade reaches every fadeable component below
 * this object, so it only affects content that has been woken.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FadeableContainerComponent : ContainerComponent
{
    protected List<Container> Buttons = new List<Container>();
    protected List<Container> StaticContent = new List<Container>();
    [SerializeField]
    protected Vector2 _backgroundSize = new Vector2(0, 0);

    [SerializeField]
    private Vector2 _backgroundOffset = new Vector2(0, 0);

    [SerializeField]
    private GameObject _backgroundPrefab;

    [SerializeField]
    private List<GameObject> _buttonPrefabs = new List<GameObject>();

    [SerializeField]
    private List<Vector2> _buttonPositions = new List<Vector2>();

    [SerializeField]
    private List<GameObject> _staticContentPrefabs = new List<GameObject>();

    [SerializeField]
    private List<Vector2> _staticContentPositions = new List<Vector2>();

    protected MenuBase InnerParentMenu;
    protected Container InnerBackground;

    [SerializeField]
    private float _scale = 1f;
    private bool _scaleSet;

    /// <summary>
    /// Assigning the same menu again does nothing. A new menu is pushed to each live button, and
    /// WakeUp passes the current value to the buttons it creates later.
    /// </summary>
    public MenuBase ParentMenu
    {
        get
        {
            return InnerParentMenu;
        }
        set
        {
            if (InnerParentMenu == value) return;
            InnerParentMenu = value;
            foreach (Container button in Buttons)
                button.Button.SetParentMenu(InnerParentMenu);
        }
    }

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        if (_backgroundPrefab != null)
        {
            InnerBackground = ObjectPool.Get(_backgroundPrefab);
            if (InnerBackground.Image != null)
            {
                InnerBackground.Image.SetImageSize(_backgroundSize);
            }
            InnerBackground.WakeUp(myTransform, _backgroundOffset);
        }

        // Prefabs and positions are paired by index, and the shorter list sets the count: 3 button
        // prefabs with 2 positions spawn 2 buttons.
        for (var i = 0; i < Mathf.Min(_buttonPrefabs.Count, _buttonPositions.Count); i++)
        {
            var container = ObjectPool.Get(_buttonPrefabs[i]);
            container.WakeUp(myTransform, _buttonPositions[i]);
            container.Button.SetParentMenu(ParentMenu);
            Buttons.Add(container);
        }

        for (var i = 0; i < Mathf.Min(_staticContentPrefabs.Count, _staticContentPositions.Count); i++)
        {
            var container = ObjectPool.Get(_staticContentPrefabs[i]);
            container.WakeUp(myTransform, _staticContentPositions[i]);
            StaticContent.Add(container);
        }

        // Only a scale other than 1 touches the transform. A scale of 0.5 sets localScale to (0.5,
        // 0.5, 0.5) before Const.ScaleChildren runs over the children.
        if (_scale != 1f)
        {
            myTransform.localScale = Vector3.one * _scale;
            Const.ScaleChildren(1f, myTransform, myTransform);
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (InnerBackground != null)
        {
            InnerBackground.ReturnToPool();
        }

        foreach (var button in Buttons)
        {
            button.ReturnToPool();
        }
        Buttons.Clear();

        foreach (var content in StaticContent)
        {
            content.ReturnToPool();
        }
        StaticContent.Clear();
    }

    public void Fade(float alpha, float time)
    {
        // GetComponentsInChildren covers this object and its children. The Where filter keeps only
        // IFadeable ones, and the loop skips those without a Fader.
        IEnumerable<MonoBehaviour> behaviours = gameObject.GetComponentsInChildren<MonoBehaviour>().Where((x) => x is IFadeable);
        foreach (IFadeable fadeable in behaviours)
        {
            if (fadeable.Fader != null)
                fadeable.Fader.Fade(alpha, time);
        }
    }

    /// <summary>
    /// Hook with an empty default that subclasses override to react when the content is hidden.
    /// </summary>
    public virtual void OnContentHide() {}
}
