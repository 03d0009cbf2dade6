/*
 * Plays the particle system under this pooled object once. When its duration has passed, Update
 * stops it and returns both this object and any EffectPicker on its parent to the pool; if there
 * is no particle system, the object goes straight back to the pool.
 */
using UnityEngine;

public class ParticleEffectController : ContainerComponent
{
    private ParticleSystem _emitter;
    private float _startTime;
    private float _timeToDie;
    private EffectPicker _parentEffectPicker;


    public override void Init_DontCallMeManually()
	{
	}

	public override void WakeUp_DontCallMeManually()
	{
        _emitter = GetComponentInChildren<ParticleSystem>();

        if (_emitter == null)
        {
            ReturnToPool();
            return;
        }
        _parentEffectPicker = transform.parent.gameObject.GetComponent<EffectPicker>();
        // Rewinding to 0 makes a reused emitter start from the beginning.
        _emitter.time = 0;
        _emitter.Play();

        _startTime = Time.time;
        _timeToDie = _startTime + _emitter.duration;
	}

	private void Update()
	{
        if((Time.time - _timeToDie) > 0)
        {
            _emitter.Stop();
            ReturnToPool();
            if(_parentEffectPicker != null)
            {
                _parentEffectPicker.ReturnToPool();
            }
        }
	}

	public override void Hibernate_DontCallMeManually()
    {

	}
}
