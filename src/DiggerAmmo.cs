/*
 * Ammo that applies its effects to the target as soon as it is shot, with no flight, and returns
 * to the pool when hibernated.
 */
using UnityEngine;
public class DiggerAmmo : iAmmo {
    public override void Init_DontCallMeManually() {
    }
    public override void WakeUp_DontCallMeManually() {
        base.WakeUp_DontCallMeManually();
    }
    public override void Hibernate_DontCallMeManually() {
        ReturnToPool();
    }
    public override void shoot(Container target, CastableEffect[] effects, UnityEngine.Transform spawnPoint) {
        base.shoot(target, effects, spawnPoint);

        CastableEffect.cast(effects, target);
    }
}
