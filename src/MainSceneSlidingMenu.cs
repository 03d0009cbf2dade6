/*
 * Menu that owns optional top and bottom slider parts. On the first show, each configured slider
 * is taken from the pool, woken under the menu and pointed back at it; later shows and hides are
 * forwarded to the existing sliders. PostHide and hibernate release both sliders, clearing their
 * menu link before returning them, so the next show creates fresh ones.
 */
using System.Collections;
using UnityEngine;

public abstract class MainSceneSlidingMenu : MenuBase
{
    [SerializeField]
    private GameObject _topSliderPrefab;
    [SerializeField]
    private GameObject _bottomSliderPrefab;

    public SlidingTopBottomMenuPart TopSlider { get; private set; }
    public SlidingTopBottomMenuPart BottomSlider { get; private set; }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        // A null slider means none exists since the last release, so one is spawned here instead
        // of shown. A freshly woken slider gets no Show call.
        if (TopSlider == null)
        {
            if (_topSliderPrefab != null)
            {
                TopSlider = ObjectPool.Get(_topSliderPrefab).myGameObject.GetComponent<SlidingTopBottomMenuPart>();
                TopSlider.ParentContainer.WakeUp(myTransform);
                TopSlider.ParentMenu = this;
            }
        }
        else TopSlider.Show();

        if (BottomSlider == null)
        {
            if (_bottomSliderPrefab != null)
            {
                BottomSlider = ObjectPool.Get(_bottomSliderPrefab).myGameObject.GetComponent<SlidingTopBottomMenuPart>();
                BottomSlider.ParentContainer.WakeUp(myTransform);
                BottomSlider.ParentMenu = this;
            }
        }
        else BottomSlider.Show();
    }

    protected override void OnMenuHide()
    {
        if (TopSlider != null) { TopSlider.Hide(); }
        if (BottomSlider != null) { BottomSlider.Hide(); }
        base.OnMenuHide();
    }

    public override void Hibernate_DontCallMeManually()
    {
        DestroySliders();
        base.Hibernate_DontCallMeManually();
    }

    private void DestroySliders()
    {
        if (TopSlider != null) 
        {
            TopSlider.ParentMenu = null;
            TopSlider.ReturnToPool();
            TopSlider = null;
        }
        if (BottomSlider != null) 
        {
            BottomSlider.ParentMenu = null;
            BottomSlider.ReturnToPool();
            BottomSlider = null;
        }
    }

    public void PostHide()
    {
        DestroySliders();
    }

    public override void Command(Hashtable args)
    {
    }
}
