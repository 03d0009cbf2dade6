/*
 * Plays a pooled explosion as a timed sequence. On wake it throws out ChunksAmount chunks at once.
 * Update then fires the shockwave, fireball, smoke, glow and crater effects, each once after its
 * own start delay, and returns the explosion to the pool after the last delay plus one second.
 */
using UnityEngine;

public class ExplosionController : ContainerComponent {
	public GameObject fireballPrefab;
	public GameObject glowPrefab;
	public GameObject smokePrefab;
	public GameObject shockwavePrefab;
	public GameObject chunkPrefab;
	public GameObject craterPrefab;
	public float ShockWaveStartTime;
    private float ShockWaveTimer;
    public float FireBallsStartTime;
    private float FireBallsStartTimer;
    public float SmokeStartTime;
    private float SmokeStartTimer;
    public float GlowStartTime;
    private float GlowStartTimer;
    public float CraterStartTime;
    private float CraterStartTimer;
	private float LifeTime = -1;
	private float LifeTimer;
	private float anchorY;
	public int ChunksAmount = 5;
	public float CraterSizeDeviation = 0.5f;


	public override void Init_DontCallMeManually () {
		// Borrows one fireball from the pool only to read its particle size; a third of that size
		// becomes the height at which fireball and smoke are spawned.
		if (fireballPrefab != null) {
			Container cont = ObjectPool.Get(fireballPrefab);
			if(cont != null)
			{
				anchorY = cont.Particles.ParticleSize/3;
				cont.ReturnToPool();
			}
		}
		// LifeTime becomes the largest start time plus one second; for start times 0.1, 0.3, 0.5,
		// 0.2 and 1.0 it is 2.0. Since it begins at -1, it ends at no less than 0.
		if (LifeTime < ShockWaveStartTime) LifeTime = ShockWaveStartTime;
		if (LifeTime < FireBallsStartTime) LifeTime = FireBallsStartTime;
		if (LifeTime < SmokeStartTime) LifeTime = SmokeStartTime;
		if (LifeTime < GlowStartTime) LifeTime = GlowStartTime;
		if (LifeTime < CraterStartTime) LifeTime = CraterStartTime;
		LifeTime += 1f;
	}

	public override void WakeUp_DontCallMeManually () {
		ShockWaveTimer = ShockWaveStartTime;
		FireBallsStartTimer = FireBallsStartTime;
		SmokeStartTimer = SmokeStartTime;
		GlowStartTimer = GlowStartTime;
		CraterStartTimer = CraterStartTime;
		LifeTimer = LifeTime;

		if (chunkPrefab != null) {
			for (int i = 0; i < ChunksAmount; i++) {
				Container cont = ObjectPool.Get(chunkPrefab);
				if(cont != null)
				{
					cont.WakeUp(myTransform.position);
				}
			}
		}
	}

	public override void Hibernate_DontCallMeManually () {
	}

	void Update() {
		ShockWaveTimer -= Time.deltaTime;
		// A start time of 0 fires on the first frame, because the timer drops below zero as soon
		// as a positive deltaTime is subtracted.
		if (ShockWaveTimer < 0 ) {
			if (shockwavePrefab != null) {
				Container cont = ObjectPool.Get(shockwavePrefab);
				if(cont != null)
				{
					cont.myTransform.eulerAngles = new Vector3(270, 0, 0);
					cont.WakeUp(new Vector3(myTransform.position.x, myTransform.position.y + 0.05f, myTransform.position.z));
				}
			}
			// Pushing the timer far out makes each effect fire only once per wake; WakeUp resets
			// it for the next use.
			ShockWaveTimer = 999999;
		}
		FireBallsStartTimer -= Time.deltaTime;
        if (FireBallsStartTimer < 0) {
			if (fireballPrefab != null) {
				Container cont = ObjectPool.Get(fireballPrefab);
				if(cont != null)
				{
					cont.myTransform.eulerAngles = new Vector3(270, 0, 0);
					cont.WakeUp(new Vector3(myTransform.position.x, myTransform.position.y + anchorY, myTransform.position.z));
				}
			}
			FireBallsStartTimer = 999999;
		}
		SmokeStartTimer -= Time.deltaTime;
		if (SmokeStartTimer < 0) {
			if (smokePrefab != null) {
				Container cont = ObjectPool.Get(smokePrefab);
				if(cont != null)
				{
					cont.WakeUp(new Vector3(myTransform.position.x, myTransform.position.y + anchorY, myTransform.position.z));
				}
			}
			SmokeStartTimer = 999999;
		}
		GlowStartTimer -= Time.deltaTime;
		if (GlowStartTimer < 0) {
			if (glowPrefab != null) {
				Container cont = ObjectPool.Get(glowPrefab);
		        if(cont != null)
				{
					cont.myTransform.eulerAngles = new Vector3(270, 0, 0);
		            cont.WakeUp(new Vector3(myTransform.position.x, myTransform.position.y + 0.05f, myTransform.position.z));
				}
		    }
			GlowStartTimer = 999999;
		}
		CraterStartTimer -= Time.deltaTime;
		if (CraterStartTimer < 0) {
			if (craterPrefab != null) {
				// Craters are only placed on Plato terrain, and they sit at a fixed height instead
				// of following the explosion's own y.
				if (Map.Tiles[myTransform.position].TerrType == TerrainType.Plato) {
					Container cont = ObjectPool.Get(craterPrefab);
					if(cont != null)
					{
						cont.WakeUp(new Vector3(myTransform.position.x, 0.05f, myTransform.position.z));
					}
				}
			}
			CraterStartTimer = 999999;
		}

		LifeTimer -= Time.deltaTime;
		if (LifeTimer < 0) ReturnToPool();
	}
}
