/*
 * A jittered round: it aims at the target's damage receiver plus a small offset in x and y, flies
 * in a straight line at constant speed and explodes once its flight time runs out. Offsets come
 * from a table of 50 random values shared by every round of this class. The effects and the
 * explosion apply only if the target is still alive on arrival.
 */
using UnityEngine;

public class KineticT2RoundAmmo: iAmmo {
    public GameObject explosionPrefab;
    public GameObject flashPrefab;
    private Vector3 targetPoint;
    private float timeToFly;
    private Vector3 roundVelocity;
    public float roundSpeed = 0.03f;
	float flyAccuracy = 0.2f;
	static int sequenceIndex;
	/// <summary>
	/// Filled once by the first round to initialize, with values between -flyAccuracy and
	/// flyAccuracy (-0.2 to 0.2). Later rounds reuse the table.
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
        // Each shot takes two table values, one for x and one for y; z is left unjittered.
        targetPoint.x = targetPos.x + getRandom();
        targetPoint.y = targetPos.y + getRandom();
        targetPoint.z = targetPos.z;
        transform.LookAt(targetPoint);
        // After LookAt, the round is turned half a circle about y, so its local forward axis
        // points away from the target.
        transform.Rotate(new Vector3(0, 180, 0));
		timeToFly = Vector3.Distance(targetPoint, myTransform.position) * roundSpeed;
		roundVelocity = (targetPoint - myTransform.position) / timeToFly;

        // Two flashes at the spawn point. The first is turned back toward the target and moved 0.1
        // along its forward axis; the second keeps the round's rotation and is moved 0.2 along the
        // opposite axis.
        Container flash = ObjectPool.Get(flashPrefab);
        if (flash != null)
        {
            flash.myTransform.rotation = myTransform.rotation;
            flash.myTransform.Rotate(new Vector3(0, 180, 0));
            flash.WakeUp(spawnPoint.position);
            flash.myTransform.Translate(new Vector3(0, 0, 0.1f));
        }
        flash = ObjectPool.Get(flashPrefab);
        if (flash != null)
        {
            flash.myTransform.rotation = myTransform.rotation;
            flash.myTransform.Rotate(new Vector3(0, 0, 0));
            flash.WakeUp(spawnPoint.position);
            flash.myTransform.Translate(new Vector3(0, 0, -0.2f));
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
	/// Walks backward through the shared table and wraps around. The static index starts at 0, so
	/// the first call returns entry 49, and the pattern repeats every 50 values.
	/// </summary>
	float getRandom() {
		if (--sequenceIndex < 0)
			sequenceIndex = pseudoRandomSequence.Length - 1;
		return pseudoRandomSequence[sequenceIndex];
	}
}
