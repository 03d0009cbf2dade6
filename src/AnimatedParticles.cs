using UnityEngine;

/// <summary>
/// The project's particle emitter, reached through Container.Particles. While alive it takes a
/// ParticlePrefab container (a ParticleSprite) from the pool every SpawnInterval seconds, or each
/// time it has moved SpawnDistance, and wakes it at its own position. Each particle reads the
/// settings below from its emitter and returns itself to the pool when its life ends, so particles
/// already out live on after the emitter stops.
/// </summary>
public class AnimatedParticles : ContainerComponent
{
	public GameObject ParticlePrefab;
	public AnimatedParticleSpawnCriteria SpawnCriteria=AnimatedParticleSpawnCriteria.Time;
	public float	SpawnInterval=0.1f;		// seconds between particles (Time)
	public float	SpawnDistance=0.5f;		// distance moved between particles (Distance)

	// Settings read by each particle
	public float	ParticleSize=1;
	public float	ParticleLifeTime=1;
	public bool		Billboarded;
	public bool		AnimateMaterial;
	public bool		RandomRotation;
	public bool		RandomPosition;
	public Vector3	RandomPositionOffset;
	public Vector3	ConstantSpeed;
	public float	WindForce;				// speed along the emitter's forward axis
	public float	ScaleGrowTime;
	public float	ScaleShrinkTime;
	public float	ScaleGrowSpeed;
	public float	ScaleShrinkSpeed;
	public float	AlphaIncreaseTime;
	public float	AlphaDecreaseTime;
	public float	AlphaIncreaseSpeed;
	public float	AlphaDecreaseSpeed;
	public float	AlphaStartValue=1;
	public float	ColorTransitionTime=1;
	public Color	StartingColor=Color.white;
	public Color	EndingColor=Color.white;

	private float spawnTimer;
	private Vector3 lastSpawnPosition;

	public override void Init_DontCallMeManually ()
	{
	}

	public override void WakeUp_DontCallMeManually ()
	{
		// The first particle of a timed emitter comes on the first frame.
		this.spawnTimer=0;
		this.lastSpawnPosition=this.myTransform.position;
	}

	public override void Hibernate_DontCallMeManually ()
	{
	}

	public Transform getMyTransform()
	{
		return this.myTransform;
	}

	public void Update ()
	{
		if (this.SpawnCriteria==AnimatedParticleSpawnCriteria.Time)
		{
			this.spawnTimer-=Time.deltaTime;
			if (this.spawnTimer<=0)
			{
				this.spawnTimer=this.SpawnInterval;
				this.Emit();
			}
		}
		else
		{
			if ((this.myTransform.position-this.lastSpawnPosition).sqrMagnitude>=this.SpawnDistance*this.SpawnDistance)
			{
				this.lastSpawnPosition=this.myTransform.position;
				this.Emit();
			}
		}
	}

	private void Emit()
	{
		Container particle=ObjectPool.Get(this.ParticlePrefab);
		if (particle==null) return;
		// Emitter first, then the place: the particle adds its random offset to where it stands
		// when it wakes.
		particle.myGameObject.GetComponent<ParticleSprite>().SetParentEmitter(this);
		particle.myTransform.position=this.myTransform.position;
		particle.WakeUp();
	}
}
