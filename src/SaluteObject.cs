/*
 * Firework rocket drawn with legacy particle components. After a random wait of 2 to 10 seconds it
 * launches from a random point below the GUI camera's view and rises under gravity. While its
 * vertical speed is small near the apex, the emitter switches to a burst setting, then to a fading
 * trail. Once the rocket drops below the view, it waits again and relaunches.
 */
using UnityEngine;

public class SaluteObject : MonoBehaviour
{
	private Vector3 _speed;
	private float _delay;
	private bool _waitingForReset;
	private bool _isInExplosionState;
	private Camera _cameraGUI;

	private Vector3 _startSpeed = new Vector3(80, 240, 0) * (Main.IsIphoneVersion ? Const.DefaultIPhoneScale : 1f);
	private Vector3 _gravity = new Vector3(0, -40, 0);
	private float _explosionSpeedModule = 15;

	/// <summary>
	/// The setter applies a config only when the state actually changes, so the emitter is not
	/// reconfigured every frame.
	/// </summary>
	private bool IsInExplosionState
	{
		get { return _isInExplosionState; }
		set
		{
			if (_isInExplosionState == value)
				return;

			_isInExplosionState = value;

			if (_isInExplosionState)
				SetExplosionConfig();
			else
				SetFadeConfig();
		}
	}

	private void Awake()
	{
		_cameraGUI = CameraGUI.Get();
		// The first launch waits a random 2 to 10 seconds.
		_delay = Random.Range(2f, 10f);
		_waitingForReset = true;

		SetStartConfig();
		// At init, the rocket is parked 0.7 of the view height below the bottom edge.
		SetRandomPosition(true);
	}

	private void Update()
	{
		if (_waitingForReset)
		{
			_delay -= Time.deltaTime;
			if (_delay < 0)
			{
				_waitingForReset = false;
				ResetEmitter();
			}
			return;
		}

		// Euler step: speed is updated first, then position, both scaled by frame time.
		_speed += _gravity * Time.deltaTime;
		transform.position += _speed * Time.deltaTime;

		// Example: with the unscaled start speed 240 and gravity -40, |speed.y| falls below 15 at
		// about 5.6 s and rises past it again at about 6.4 s, so the burst setting lasts about
		// 0.75 s.
		IsInExplosionState = Mathf.Abs(_speed.y) < _explosionSpeedModule;

		// A viewport y below -0.1 means the rocket is slightly under the bottom edge of the view.
		if (_cameraGUI.WorldToViewportPoint(transform.position).y < -0.1f)
		{
			_waitingForReset = true;
			_delay = Random.Range(2f, 10f);
		}
	}

	private void SetStartConfig()
	{
		ParticleEmitter emitter = gameObject.particleEmitter;
		ParticleAnimator animator = gameObject.GetComponent<ParticleAnimator>();

		emitter.maxSize = 10;
		emitter.minSize = 2;
		emitter.rndVelocity = new Vector3(10, 100, 0);
		emitter.rndAngularVelocity = 180;
		emitter.rndRotation = true;
		emitter.maxEnergy = 3;
		emitter.minEnergy = 1;
		emitter.maxEmission = 30;
		emitter.minEmission = 20;

		animator.sizeGrow = 0;
		animator.force = new Vector3(0, -50, 0);
	}

	private void SetExplosionConfig()
	{
		ParticleEmitter emitter = gameObject.particleEmitter;
		ParticleAnimator animator = gameObject.GetComponent<ParticleAnimator>();

		emitter.maxSize = 15;
		emitter.minSize = 8;
		emitter.rndVelocity = new Vector3(120, 120, 0);
		emitter.rndAngularVelocity = 180;
		emitter.rndRotation = true;
		emitter.maxEnergy = 4;
		emitter.minEnergy = 2;
		emitter.maxEmission = 100;
		emitter.minEmission = 100;

		animator.sizeGrow = 0.25f;
		animator.force = new Vector3(0, -50, 0);
	}

	private void SetFadeConfig()
	{
		ParticleEmitter emitter = gameObject.particleEmitter;
		ParticleAnimator animator = gameObject.GetComponent<ParticleAnimator>();

		emitter.maxSize = 10;
		emitter.minSize = 2;
		emitter.rndVelocity = new Vector3(20, 100, 0);
		emitter.rndAngularVelocity = 180;
		emitter.rndRotation = true;
		emitter.maxEnergy = 2;
		emitter.minEnergy = 1;
		emitter.maxEmission = 3;
		emitter.minEmission = 2;

		animator.sizeGrow = 0;
		animator.force = new Vector3(0, -50, 0);
	}

	private void ResetEmitter()
	{
		// The field is set directly, bypassing the setter, so SetFadeConfig does not run; the
		// start config is applied instead.
		_isInExplosionState = false;
		SetStartConfig();
		SetRandomPosition(false);

		_speed = _startSpeed;
		// The horizontal speed is scaled by a factor between -0.5 and 0.5; for example, a roll of
		// 50 gives 80 × 0.25 = 20 on an unscaled build.
		_speed.x *= Random.Range(-100f, 100f) / 200f;
	}

	private void SetRandomPosition(bool isInit)
	{
		// x runs from 0.15 to 0.84 in viewport units, because the integer form of Random.Range
		// excludes its upper bound of 70.
		float x = 0.15f + Random.Range(0, 70) / 100f;
		transform.position = _cameraGUI.ViewportToWorldPoint(new Vector3(x, -(isInit ? 0.7f : 0f), 20));
	}
}
