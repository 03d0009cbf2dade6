/*
 * Fires a tower's barrels one after another instead of in one volley. A per-bullet cooldown is the
 * attack interval split over the barrels. Each frame Update turns elapsed cooldown into a count of
 * ready bullets, capped at the barrel count. With at least one ready, it either acquires a target
 * and starts a rotation tween, which blocks Update until it ends, or fires at a target the search
 * still picks. attack walks the spawn points, and after the last one it restores a full cooldown;
 * shoot spawns one pooled projectile from the current spawn point.
 */
using UnityEngine;

public class TowerContinuousGunController : TowerGunController
{
	protected float singleBulletCooldown;
	protected float bulletsRestored;

	public override void WakeUp_DontCallMeManually()
	{
		base.WakeUp_DontCallMeManually();

		// base wake-up runs SetGunKit, which sets attackInterval, so this must come after it; e.g.
		// attackInterval 2 with 4 barrels gives 0.5 s per bullet.
		singleBulletCooldown = attackInterval / barrels;
	}

	protected override void Update()
	{
		// Nothing advances while the look tween runs, not even the cooldown.
		if (lookingManeuverInProgress)
		{
			return;
		}

		if (curTarget != null && rotateSpeed > 0)
		{
			myTransform.LookAt(curTarget.myTransform);
			headTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
		}

		fireCooldown -= Time.deltaTime;
		// Calculate current bullets ready to shot
		bulletsRestored = (attackInterval - fireCooldown) / singleBulletCooldown;
		// Example with interval 2 and 0.5 per bullet: cooldown 0.5 gives (2 - 0.5) / 0.5 = 3
		// ready; cooldown -1 gives 6, capped to 4 barrels.
		bulletsRestored = bulletsRestored > barrels ? barrels : bulletsRestored;
		// Below one ready bullet the frame ends before the round timer is decremented.
		if (bulletsRestored < 1)
		{
			return;
		}

		attackRoundsTimer -= Time.deltaTime;

		if (curTarget == null)
		{
			curTarget = searchTarget();
			if (curTarget != null)
			{
				lookingManeuverInProgress = true;

				var direction = curTarget.myTransform.position - myTransform.position;
				var angle = Vector3.Angle(myTransform.forward, direction);
				// rotateSpeed acts as seconds per full turn: 90 degrees with rotateSpeed 2 gives a
				// 0.5 s tween.
				var lookingDuration = rotateSpeed * angle / 360;

				iTween.LookTo(gameObject, iTween.Hash("looktarget", curTarget.myTransform.position,
						"time", lookingDuration,
						"easetype", "easeInCubic",
						"oncomplete", "iTweenRotationFinished",
						"onupdate", "iTweenUpdate"));
			}
			// If we don't have target, reset lag but don't spend the bullets right away.
			else
			{
				fireCooldown = 0.5f; // Totally hardcore back value, for the case we lost a target while busting him.
			}
		}
		else
		{
			var newTarget = searchTarget();
			// The current target is kept only while the search still returns it; otherwise the
			// round state resets and the next ready frame searches afresh.
			if (newTarget == curTarget)
			{
				// Creep Incoming! Lag, but don't spend the bullets.
				if (attackRoundsTimer < 0)
				{
					// Once the round timer has run out, each shot pushes the cooldown back by one
					// bullet, so the ready count falls by one per shot.
					fireCooldown += singleBulletCooldown;
				}
				attack(curTarget);
			}
			else
			{
				curTarget = null;
				attackRoundsTimer = -1;
				currentActiveBulletSpawn = 0;
			}
		}

		additionalUpdate();
	}

	protected override void attack(Container curTarget)
	{
		if (curTarget == null)
		{
			return;
		}

		experienceIncrease(getFullDamage());

		// (Logic) Starting new "Round"
		if (currentActiveBulletSpawn == 0)
		{
			// The first spawn point of a round arms the round timer.
			attackRoundsTimer = attackRoundsInterval;
		}

		Animation anim = attackAnimations[currentActiveBulletSpawn];
		if (anim != null && !anim.isPlaying)
		{
			anim.Play();
		}

		shoot();

		currentActiveBulletSpawn++;

		// After the last spawn point the round ends with a full attack interval of cooldown and a
		// disarmed round timer.
		if (currentActiveBulletSpawn >= bulletSpawnTransforms.Length)
		{
			currentActiveBulletSpawn = 0;
			fireCooldown = getFullAttackInterval();
			attackRoundsTimer = -1;
		}
	}

	protected override void shoot()
	{
		GameObject ammoPrefabToSpawn = ammoPrefab;
		// The lite prefab is used only when the lightweight flag is set and one is assigned.
		if (Main.IsLightweightVersion && liteAmmoPrefab != null)
		{
			ammoPrefabToSpawn = liteAmmoPrefab;
		}

		if (ammoPrefabToSpawn != null && effects != null)
		{
			Container ammo = ObjectPool.Get(ammoPrefabToSpawn);
			if (ammo.Ammo != null)
			{
				ammo.WakeUp();
				ammo.FriendlyStatus = parentContainer.FriendlyStatus;

				ammo.Ammo.shoot(curTarget, effects, bulletSpawnTransforms[currentActiveBulletSpawn]);
				SoundManager.instance.fx.Play(SoundTrack.rocket_volley);
			}
			else
			{
				// A pooled object without an Ammo component goes straight back to the pool.
				ammo.ReturnToPool();
			}
		}
	}
}
