/*
 * Flings a pooled debris chunk and moves it by hand, without physics. Wake-up picks a random
 * launch velocity and spin, both scaled by Mass. Update then moves and spins the chunk each frame
 * under gravity, bounces it off the tile height when bouncing is on, and damages the unit below on
 * each bounce. A stopped chunk waits lifeTime seconds, sinks, and returns to the pool once it is
 * below y = -2.
 */
using UnityEngine;

public class ChunksController : ContainerComponent
{
	public bool willBounce;
	public GameObject trailPrefab;
	private const float Gravity = 1.5f;
	public float StartSpeed = 50f;
	public float lifeTime = 3f;
	public float Mass = 4f;
	private float _lifeTime;
	private float _groundLevel;
	private int _bounceCount = 0;
	private bool _moving;
	private float _gravityForce;

	private Vector3 _speed = Vector3.zero;
	private Vector3 _rotateSpeed = Vector3.zero;
	private bool _isSinking = false;
	private float _rotateSpeedLimitMax;
	private float _rotateSpeedLimitMin;
	private float _speedVerticalAngleMax;
	private float _speedVerticalAngleMin;

    public float InflictedDamage;

	public override void Init_DontCallMeManually()
	{
		// Heavier chunks spin slower, launch more steeply and fall harder. At Mass 4 the spin is
		// 200 to 250 degrees per second, the launch pitch is 58.75 to 78.75 degrees and gravity is
		// 6.
		_rotateSpeedLimitMax = 1000.0f / Mass;
		_rotateSpeedLimitMin = _rotateSpeedLimitMax * 0.8f;

		_speedVerticalAngleMax = 90.0f * (1.0f - 0.5f / Mass);
		_speedVerticalAngleMin = _speedVerticalAngleMax - 20.0f;

		_gravityForce = Mass * Gravity;
	}

	public override void WakeUp_DontCallMeManually()
	{
		_moving = true;
		_isSinking = false;
		_lifeTime = lifeTime;
		
		float angleH = UnityEngine.Random.Range(0.0f, 359.0f) * Mathf.Deg2Rad;
		float angleV = UnityEngine.Random.Range(_speedVerticalAngleMin, _speedVerticalAngleMax) * Mathf.Deg2Rad;
		
		float horSpeed = Mathf.Cos(angleV) * StartSpeed;
		
		_speed.x = Mathf.Cos(angleH) * horSpeed;
		_speed.z = Mathf.Sin(angleH) * horSpeed;
		_speed.y = Mathf.Sin(angleV) * StartSpeed;

		_rotateSpeed = new Vector3(UnityEngine.Random.Range(_rotateSpeedLimitMin, _rotateSpeedLimitMax), UnityEngine.Random.Range(_rotateSpeedLimitMin, _rotateSpeedLimitMax), UnityEngine.Random.Range(_rotateSpeedLimitMin, _rotateSpeedLimitMax));

		if (willBounce)
		{
			_bounceCount = 0;
			_groundLevel = myTransform.position.y;
		}
		else
		{
			// A count of -1 turns off the ground check in Update, so the chunk keeps falling until
			// it passes y = -2.
			_bounceCount = -1;
		}

		if (trailPrefab != null)
		{
			Container trail = ObjectPool.Get(trailPrefab);
			if (trail != null)
			{
				trail.WakeUp(myTransform);
			}
		}
	}

	public override void Hibernate_DontCallMeManually()
	{

	}

	void Update()
	{
		if (_moving)
		{
			myTransform.position += _speed * Time.deltaTime;
			
			_speed.y -= _gravityForce * Time.deltaTime;
			
			myTransform.Rotate(_rotateSpeed * Time.deltaTime);

			if (_bounceCount >= 0)
			{
				_groundLevel = Map.Tiles[myTransform].Height;
				if (myTransform.position.y < _groundLevel && _speed.y < 0)
				{
					Vector3 pos = myTransform.position;
					pos.y = _groundLevel;
					myTransform.position = pos;
					
					_speed.y = -_speed.y;
					// Each bounce flips and halves the velocity: a 20 unit/s fall rebounds at 10,
					// then 5, then 2.5, and the third bounce also ends the motion.
					_speed *= 0.5f;
					
					_bounceCount++;

                    if (_bounceCount > 2) _moving = false;

				    if (InflictedDamage > 0f)
				    {
				        var container = Map.Tiles[myTransform].Unit;
				        if (container != null && container.HP != null && !(container.HP is Gate))
				        {
				            // Damage is a share of the unit's current Hp: 0.1 takes 10 from 100
				            // Hp, then 9 from 90. Gates are skipped.
				            container.HP.receiveDamage(CastableEffectType.KineticDamage, container.HP.Hp * InflictedDamage);
				        }
				    }
				}
			}
		}
		else if (_isSinking)
		{
			Vector3 fall = new Vector3(0, -0.25f, 0);
			myTransform.position += fall * Time.deltaTime;
		}
		else
		{
			_lifeTime -= Time.deltaTime;
			
			if (_lifeTime < 0)
			{
				_isSinking = true;
			}
		}

		if (myTransform.position.y < -2) // far underground
		{
			this.ReturnToPool();
		}
	}
}
