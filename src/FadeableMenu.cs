/*
 * Menu that spawns one pooled content block when woken, fades it in on show and fades it out on
 * hide. The content's FadeableContainerComponent is cached from the spawned object, and the show
 * and hide hooks skip fading while it is null. Hibernate returns the content to the pool before
 * the base menu hibernates.
 */
using System.Collections;
using UnityEngine;

public class FadeableMenu : MenuBase
{
    [SerializeField]
    private GameObject _fadeableContentPrefab;

    [SerializeField]
    private float _fadeTime;

    private Container _fadeableContentContainer;

    private FadeableContainerComponent _fadeableContent;

    [SerializeField]
    private Vector3 _contentOffset = Vector3.zero;

    [SerializeField]
    private float _scale = 1f;

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        _fadeableContentContainer = ObjectPool.Get(_fadeableContentPrefab);
        _fadeableContentContainer.WakeUp(myTransform, _contentOffset);
        _fadeableContent = _fadeableContentContainer.myGameObject.GetComponent<FadeableContainerComponent>();
        
        if (_scale != 1f)
        {
            myTransform.localScale = _scale * Vector3.one;
            Const.ScaleChildren(1f, myTransform, myTransform);
        }
    }

    protected override void OnMenuShow()
    {
        base.OnMenuShow();
        if (_fadeableContent == null) return;
        // Snapping to transparent first makes every show fade up from 0 over _fadeTime, even if an
        // earlier fade left the content partly visible.
        _fadeableContent.Fade(0f, 0f);
        _fadeableContent.Fade(1f, _fadeTime);
    }

    protected override void OnMenuHide()
    {
        if (_fadeableContent != null)
            _fadeableContent.Fade(0f, _fadeTime);
        base.OnMenuHide();
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_fadeableContentContainer != null)
        {
            _fadeableContentContainer.ReturnToPool();
            _fadeableContentContainer = null;
            _fadeableContent = null;
        }
        base.Hibernate_DontCallMeManually();
    }

    public override void Command(Hashtable args)
    {
    }
}
