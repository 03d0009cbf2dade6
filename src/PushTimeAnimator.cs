/*
 * Plays a named clip on a child Animation by real time. Wake-up records the start time and starts
 * the clip; each Update sets the clip time to the elapsed real seconds and samples it; hibernate
 * stops it. Time.realtimeSinceStartup ignores Time.timeScale, so the clip keeps moving while game
 * time is paused or scaled.
 */
using UnityEngine;

public class PushTimeAnimator : ContainerComponent
{
    [SerializeField]
    private string _animationName = string.Empty;

    private AnimationState _targetAnimation;
    private Animation _animatedObject;
    private float _realtimeStart;

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        _realtimeStart = Time.realtimeSinceStartup;

        // Without a clip name or a child Animation, nothing is started.
        if (string.IsNullOrEmpty(_animationName))
        {
            return;
        }

        _animatedObject = GetComponentInChildren<Animation>();
        if (_animatedObject == null)
        {
            return;
        }

        try
        {
            _targetAnimation = _animatedObject[_animationName];
            _animatedObject.Play(_animationName);
        }
        catch
        {
            // Lookup or playback failures are swallowed and logged only in debug builds.
            if (Debug.isDebugBuild)
            {
                Debug.LogError(string.Format("PushAnimator: animation {0} not found!", _animationName));
            }
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_animatedObject == null || _targetAnimation == null)
        {
            return;
        }

        try
        {
            _animatedObject.Stop(_animationName);
        }
        catch
        {
        }
    }

    private void Update()
    {
        if (_targetAnimation == null || _animatedObject == null)
        {
            return;
        }

        _targetAnimation.time = Time.realtimeSinceStartup - _realtimeStart;

        //
        // Because we are using AnimationState.time which is virtual field created
        // over ordinary time we need to invoke sampling manualy.
        //
        _animatedObject.Sample();
    }
}
