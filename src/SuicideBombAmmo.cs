/*
 * A one-shot attack with no projectile. It applies all effects to the target at once and spawns an
 * explosion at the spawn point. It then returns the shooter owning the spawn point to the pool,
 * plays a light explosion sound and returns itself. The spawn point's parent must carry a Shooter
 * component.
 */
using UnityEngine;

public class SuicideBombAmmo : iAmmo
{
	public GameObject explosionPrefab;

	public override void Init_DontCallMeManually ()
	{
	}

	public override void Hibernate_DontCallMeManually ()
	{
	}

	public override void shoot (Container target, CastableEffect[] effects, Transform spawnPoint)
	{
		base.shoot (target, effects, spawnPoint);
		
		// Effects are cast before the shooter is returned, so the target is hit even though the
		// tower is removed in the same call.
		CastableEffect.cast (effects, target);
		
		Container explosion = ObjectPool.Get (explosionPrefab);
		if (explosion != null) {
			explosion.WakeUp (spawnPoint.position);
		}
		
		// release tower
		spawnPoint.parent.gameObject.GetComponent<Shooter>().ReturnToPool();

		SoundManager.instance.fx.Play(SoundTrack.light_explosion);
		
		ReturnToPool ();
	}
}
