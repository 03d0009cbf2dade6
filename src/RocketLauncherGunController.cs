/*
 * A rocket-launcher weapon that splits each attack into two steps. attack only starts the launch
 * animation and remembers the target. attackAnimationFinished then fires one rocket from the first
 * spawn point and starts the cooldown.
 */
using UnityEngine;


public class RocketLauncherGunController : UnitGunController
{
    Container target;

    protected override void attack(Container curTarget)
    {
        // No new attack starts while the launch animation is still playing, so only one launch is
        // in progress at a time.
        if (curTarget == null || animation.isPlaying)
        {
            return;
        }
        if (attackInterval < 5.0f)
        {
            Debug.LogWarning("Unit RocketLauncher has attack interval <5 sec, animation may fail");
        }
        if (currentActiveBulletSpawn == 0)
        {
            attackRoundsTimer = attackRoundsInterval;
        }
        if (!animation.isPlaying)
        {
            animation.Play();
        }
        // Kept for attackAnimationFinished, which checks it again before firing.
        target = curTarget;
    }

    /// <summary>
    /// Does the firing that attack deferred, and does nothing if the stored target has died
    /// meanwhile.
    /// </summary>
    public void attackAnimationFinished()
    {
        if (target == null || !target.alive) return;

        Container ammoPrefabContainer = ObjectPool.Get(ammoPrefab);
        ammoPrefabContainer.WakeUp(Vector3.zero);
        ammoPrefabContainer.Ammo.shoot(target, effects, bulletSpawnTransforms[0]);
        SoundManager.instance.fx.Play(SoundTrack.rocket_ballistic);
        // Setting the index to 1 and the timer to -1 closes the volley. The cooldown here uses the
        // base attackInterval rather than getFullAttackInterval, so firerateBonus does not shorten
        // it.
        currentActiveBulletSpawn = 1;
        fireCooldown = attackInterval;
        attackRoundsTimer = -1;
    }
}
