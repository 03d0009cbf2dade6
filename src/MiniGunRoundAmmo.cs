/*
 * A minigun bullet: it aims at the target's damage receiver plus a small x and y offset, flies in
 * a straight line at constant speed and explodes once its flight time runs out. Offsets come from
 * a table of 50 random values shared by every bullet of this class. The effects and the explosion
 * apply only if the target is still alive.
 */
using UnityEngine;

public class MiniGunRoundAmmo: iAmmo {
    public GameObject explosionPrefab;
    public GameObject flashPrefab;
    private Vector3 targetPoint;
    private float timeToFly;
    private Vector3 roundVelocity;
    public float roundSpeed = 0.03f;
	float flyAccuracy = 0.2f;
	static int sequenceIndex;
	/// <summary>
	/// Filled once by the first bullet to initialize, with values between -0.2 and 0.2. The table
	/// is static, so all bullets of this class share it.
	/// </summary>
	static float[] pseudoRandomSequence = null;
	public override void Init_DontCallMeManually() {
		if (pseudoRandomSequence == null) {
			pseudoRandomSequence = new float[50];
			for (int i = 0; i < pseudoRandomSequence.Length; i++) {
				pseudoRandomSequence[i] = Random.Range(-flyAccuracy, flyAccuracy);
			}
		}
		roundVelocity = new Vector3(0, 0, 0);
		targetPoint = new Vector3(-1, -1, -1);
    }
    public override void Hibernate_DontCallMeManually() {
    }
	public override void shoot(Container target, CastableEffect[] effects, Transform spawnPoint) {
        base.shoot(target, effects, spawnPoint);
        var targetPos = target.myTransform.position;
        if (target.HP != null && target.HP.DamageReceiver != null)
        {
            targetPos = target.HP.DamageReceiver.position;
        }
        targetPoint.x = targetPos.x + getRandom();
        targetPoint.y = targetPos.y + getRandom();
        targetPoint.z = targetPos.z;
        transform.LookAt(targetPoint);
        transform.Rotate(new Vector3(0, 180, 0));
		// Flight time is distance × roundSpeed, so speed stays at 1 / roundSpeed; a target 5 units
		// away takes 0.15 s.
		timeToFly = Vector3.Distance(targetPoint, myTransform.position) * roundSpeed;
		roundVelocity = (targetPoint - myTransform.position) / timeToFly;

        // A single flash at the spawn point, turned back to face the target.
        Container flash = ObjectPool.Get(flashPrefab);
        if (flash != null)
        {
            flash.myTransform.rotation = myTransform.rotation;
            flash.myTransform.Rotate(new Vector3(0, 180, 0));
            flash.WakeUp(spawnPoint.position);
        }
	}
	void Update () {
		myTransform.position += roundVelocity * Time.deltaTime;
		timeToFly -= Time.deltaTime;
		if (timeToFly < 0) Explode();
	}
	
	void Explode() {
		if (target != null && target.alive) {
			CastableEffect.cast(effects, target);

            Container explosion = ObjectPool.Get(explosionPrefab);
            if (explosion != null)
            {
                explosion.WakeUp(targetPoint);
            }
		}
        SoundManager.instance.fx.Play(SoundTrack.kinetic_hit);
        ReturnToPool();
	}
	/// <summary>
	/// Steps backward through the table and wraps from 0 to 49, so the offsets repeat every 50
	/// values.
	/// </summary>
	float getRandom() {
		if (--sequenceIndex < 0)
			sequenceIndex = pseudoRandomSequence.Length - 1;
		return pseudoRandomSequence[sequenceIndex];
	}
}
