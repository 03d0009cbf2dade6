/*
 * Base for projectiles: shoot stores the target and effects and places the projectile at the spawn
 * point, and WakeUp clears both fields when the object is reused.
 */
using UnityEngine;

public abstract class iAmmo : ContainerComponent
{
  protected Container target;
  protected CastableEffect[] effects;

  public override void WakeUp_DontCallMeManually()
  {
    target = null;
    effects = null;
  }

  public virtual void shoot(Container target, CastableEffect[] effects, Transform spawnPoint)
  {
    this.target  = target;
    this.effects = effects;
    myTransform.position  = spawnPoint.position;
    myTransform.rotation  = spawnPoint.rotation;
  }
}
