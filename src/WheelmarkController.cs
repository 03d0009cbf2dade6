/*
 * Drops a wheel-mark object from ObjectPool each time the unit has moved at least
 * SpawnMoveInterval world units while its mover is in Move.
 */
using UnityEngine;

public class WheelmarkController : ContainerComponent
{
  public GameObject WheelmarkPrefab;

  private iMove move;
  private Vector3 cachedPosition;
  private float SpawnMoveInterval = 0.15f;
  private float sqrSpawnMoveInterval;

  public override void Init_DontCallMeManually() { }

  public override void WakeUp_DontCallMeManually()
  {
    move = parentContainer.Move;
    cachedPosition = myTransform.position;
    sqrSpawnMoveInterval = SpawnMoveInterval * SpawnMoveInterval;
  }

  public override void Hibernate_DontCallMeManually() { }

  public void Update()
  {
    if (move.Behaviour == UnitBehave.Move)
    {
      var movingVector = myTransform.position - cachedPosition;
      var sqrMovingDist = movingVector.sqrMagnitude;
      
      // Squared lengths are compared, which avoids a square root. cachedPosition jumps to the
      // current position, so on a long frame marks can be more than 0.15 apart.
      if (sqrMovingDist >= sqrSpawnMoveInterval)
      {
        cachedPosition += movingVector;

        var container = ObjectPool.Get(WheelmarkPrefab);
        if(container!=null)
        {
          container.WakeUp(cachedPosition);
          container.myTransform.rotation = myTransform.rotation;
        }
      }
    }
  }
}
