/*
 * A shell that flies in a straight line at constant speed to the point it was aimed at when fired,
 * with muzzle smoke, fire and a flash at launch. When its flight time runs out, it applies its
 * effects and spawns an explosion if the target is still alive, then plays a hit sound and returns
 * to the pool.
 */
using UnityEngine;

public class HowitzerRoundAmmo: iAmmo {
    public GameObject explosionPrefab;
    public GameObject gunSmokePrefab;
    public GameObject gunFirePrefab;
    public GameObject flashPrefab;
    public float Offset;
    private Vector3 targetPoint;
    private float timeToFly;
    private Vector3 roundVelocity;
    public float roundSpeed = 0.03f;
	public override void Init_DontCallMeManually() {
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
        targetPoint.x = targetPos.x;
        targetPoint.y = targetPos.y;
        targetPoint.z = targetPos.z;
        transform.LookAt(targetPoint);
		// Flight time grows with distance, so speed is constant at 1 / roundSpeed. For example, 10
		// units × 0.03 gives 0.3 s, and the velocity is 10 / 0.3 ≈ 33 units per second.
		timeToFly = Vector3.Distance(targetPoint, myTransform.position) * roundSpeed;
		roundVelocity = (targetPoint - myTransform.position) / timeToFly;

        Container gunSmoke = ObjectPool.Get(gunSmokePrefab);
        if (gunSmoke != null)
        {
            gunSmoke.myTransform.rotation = myTransform.rotation;
            gunSmoke.WakeUp(myTransform.position);
        }

        Container gunFire = ObjectPool.Get(gunFirePrefab);
        if (gunFire != null)
        {
            gunFire.myTransform.rotation = myTransform.rotation;
            gunFire.WakeUp(myTransform.position);
        }

        // The flash starts at the spawn point and is pushed Offset units along its own forward
        // axis.
        Container flash = ObjectPool.Get(flashPrefab);
        if (flash != null)
        {
            flash.myTransform.rotation = myTransform.rotation;
            flash.WakeUp(spawnPoint.position);
            flash.myTransform.Translate(0, 0, Offset);
        }
	}
	void Update () {
		myTransform.position += roundVelocity * Time.deltaTime;
		timeToFly -= Time.deltaTime;
		if (timeToFly < 0) Explode();
	}
	
	void Explode() {
		// The explosion uses the point aimed at when firing, not the target's current position;
		// the sound and the return to the pool happen even when the target has died.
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
}
