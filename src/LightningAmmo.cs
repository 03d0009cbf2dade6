/*
 * A short-lived beam that points at the target and stretches along its local z axis to reach it,
 * applying its effects at the moment it is shot. Each frame it shows the next child renderer,
 * spins and flickers its light. After lifetime seconds it plays a sound and returns to the pool.
 * Subclasses hook into updateRender and updateLifetime.
 */
using UnityEngine;

public class LightningAmmo : iAmmo
{
    protected Renderer[] frames;
    protected Light myLight;
    protected int currentFrame;
    protected float elapsedTime;

    public float lifetime = 0.2f;

    public override void Init_DontCallMeManually()
    {
        initRender();
    }

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        resetState();
        enableRender();
    }

    public override void Hibernate_DontCallMeManually()
    {
        disableRender();
    }

	public override void shoot(Container target, CastableEffect[] effects, Transform point) {
		base.shoot(target, effects, point);

        var targetPos = target.myTransform.position;
        if (target.HP != null && target.HP.DamageReceiver != null)
        {
            targetPos = target.HP.DamageReceiver.position;
        }
        myTransform.LookAt(targetPos);
        var newScale = myTransform.localScale;
        // The z scale becomes the distance to the target: a target 5 units away gives a z scale of
        // 5.
        newScale.z = (targetPos - myTransform.position).magnitude;
        myTransform.localScale = newScale;

        if (effects != null) CastableEffect.cast(effects, target);
    }

    #region RENDER
    protected void initRender()
    {
        // Includes inactive children. The code assumes at least one renderer, because currentFrame
        // indexes this array directly.
        frames = myTransform.GetComponentsInChildren<Renderer>(true);
        currentFrame = 0;
        for (int index = 0; index < frames.Length; index++)
        {
            frames[index].enabled = false;
        }

        myLight = myTransform.GetComponentInChildren<Light>();
        if (myLight != null)
        {
            myLight.enabled = false;
        }
    }

    protected void resetState()
    {
        elapsedTime = 0;
        currentFrame = 0;
    }

    protected void enableRender()
    {
        frames[currentFrame].enabled = true;
        // The light is switched on only when the frame rate is above 24.
        if (myLight != null && Fps.CurrentFps > 24)
        {
            myLight.enabled = true;
        }
    }

    protected void disableRender()
    {
        // Only the current frame needs to be disabled, because at most one frame is enabled at a
        // time.
        frames[currentFrame].enabled = false;
        if (myLight != null)
        {
            myLight.enabled = false;
        }
    }

    public void Update()
    {
        updateRender();
        updateLifetime();
    }

    protected virtual void updateRender()
    {
        // Freezes the animation while the game is effectively paused.
        if (Time.timeScale <= 0.01)
        {
            return;
        }

        frames[currentFrame].enabled = false;

        if (++currentFrame >= frames.Length)
        {
            currentFrame = 0;
        }

        frames[currentFrame].enabled = true;

        // Spins by lifetime × 360 degrees each frame, not each second: 72° at the default 0.2.
        myTransform.eulerAngles += new Vector3(0, 0, lifetime * 360);

        if (myLight != null)
        {
            myLight.intensity = Random.Range(2f, 8f);
        }
    }
    #endregion

    protected virtual void updateLifetime()
    {
        elapsedTime += Time.deltaTime;
        // Time.deltaTime follows the time scale, so a paused game also stops the lifetime count.
        if (elapsedTime >= lifetime)
        {
            SoundManager.instance.fx.Play(SoundTrack.decelerate_hit);
            ReturnToPool();
        }
    }
}
