/*
 * Moves a unit one map tile at a time with a state machine that PostUpdate runs each frame. Idle
 * waits until the next tile is movable, RotateStart turns the unit toward it with an iTween yaw
 * tween, MoveStart reserves the tile and aims the unit, and Move slides it straight to the tile
 * center and then returns to Idle. The states are tested by separate if blocks in this order, so
 * one frame can pass from Idle through RotateStart and MoveStart into Move. Rotate only waits
 * until the tween's completion callback sets MoveStart.
 */
using UnityEngine;

public sealed class UnitMover : iMove
{
  /// <summary>
  /// Base seconds for a full turn; GetFullRotationTime scales it by timePerCellBonus.
  /// </summary>
  private const float RotationTime = 1f;
  /// <summary>
  /// Pitch limit in degrees for slopes; the clamp in Move pairs it with 325, which is 360 minus 35.
  /// </summary>
  private const float TiltAngle = 35f;
  /// <summary>
  /// Set in MoveStart when the next tile's height differs from the current one; while it is set,
  /// Move animates pitch.
  /// </summary>
  private bool _tiltInProgress;
// ====================================================================================================================
  public UnitMover() { }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostInit() { }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostWakeUp() { }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostUpdate()
  {
    base.PostUpdate();
    // Runs at the start of every frame, so Move re-aims at the tile center each frame. Idle
    // reassigns nextTile after this call, which is why MoveStart calls it again.
    UpdateMoveParameters();

    #region Idle

    if (Behave == UnitBehave.Idle)
    {
      Debug.DrawRay(myTransform.position, Vector3.up, Color.red);

      // The counter goes back to zero only when the tile frees up, so after one blocked second the
      // wave maps are refreshed on every blocked frame.
      idleCounter += Time.deltaTime;

      nextTile = Map.Tiles[NextCell];

      _tiltInProgress = false;

      if (nextTile.MovableNow)
      {
        Behave = UnitBehave.RotateStart;
        idleCounter = 0f;
      }
      else
      {
        if (idleCounter > 1f)
        {
          Pathing.refreshWaveMaps();
        }
        return;
      }
    }
    #endregion

    #region RotateStart
    if (Behave == UnitBehave.RotateStart)
    {
      _tiltInProgress = false;

      // A unit already facing the tile skips the tween and reaches MoveStart in this same frame.
      if (facedNextCell)
      {
        Behave = UnitBehave.MoveStart;
      }
      else
      {
        // The tween turns only around y. iTween calls iTweenRotationFinished by name when it ends,
        // and until then the unit stays in Rotate.
        iTween.LookTo(gameObject, iTween.Hash("axis", "y",
                                          "looktarget", nextTile.Center,
                                          "time", GetFullRotationTime(),
                                          "easetype", "easeInOutQuad",
                                          "oncomplete", "iTweenRotationFinished"));
        Behave = UnitBehave.Rotate;
      }
    }
    #endregion

    #region MoveStart

    if (Behave == UnitBehave.MoveStart)
    {
      // Rock tiles are refused even when movable; Idle then reads NextCell again on the next
      // frame.
      if(nextTile.MovableNow && nextTile.TerrType!=TerrainType.Rock)
      {
        nextTile.collapseDoodad();

        ReservedTile = nextTile;
        UpdateMoveParameters();

        // If the heights differ by less than 0.1, the unit faces the center directly through a
        // dummy transform from ObjectPool; otherwise pitch is animated during Move.
        if (Mathf.Abs(Map.Tiles[myTransform].Center.y - nextTile.Center.y) < 0.1f)
        {
          Transform dummy = ObjectPool.GetDummy();
          dummy.position = nextTile.Center;
          myTransform.LookAt(dummy);

          _tiltInProgress = false;
        }
        else
        {
          _tiltInProgress = true;
        }

        AnimateMove();

        Behave = UnitBehave.Move;
      }
      else
      {
        Behave = UnitBehave.Idle;
      }
    }
    #endregion

    #region Move

    if (Behave == UnitBehave.Move)
    {
      Debug.DrawRay(myTransform.position, Vector3.up, Color.green);
      Debug.DrawRay(myTransform.position, curMoveDirection / curTimePerCell, Color.cyan);

      var oldDistance = Vector3.Distance(myTransform.position, nextTile.Center);
      // curMoveDirection is normalized, so the unit covers one world unit per curTimePerCell
      // seconds; e.g. curTimePerCell 0.5 and deltaTime 0.02 give a step of 0.04.
      myTransform.position += curMoveDirection * (Time.deltaTime / curTimePerCell);
      var newDistance = Vector3.Distance(myTransform.position, nextTile.Center);

      // Arrival is either an overshoot, where distance grew, or being within 0.01 units, which is
      // 0.0001 squared.
      if (newDistance > oldDistance || (nextTile.Center - myTransform.position).sqrMagnitude < 0.0001f)
      {
        var overPassed = Map.Tiles[myTransform];
        // The unit snaps to the center only if the overshoot carried it into a tile other than
        // nextTile.
        if (overPassed != nextTile)
        {
          myTransform.position = nextTile.Center;
        }

        // Clears any pitch left by the slope tilt and keeps the yaw.
        myTransform.eulerAngles =  new Vector3(0, myTransform.eulerAngles.y, myTransform.eulerAngles.z);

        Behave = UnitBehave.Idle;
      }
      else if(_tiltInProgress)
      {
        var multiplier = 1f;

        // Multiplier is +1 when the target is lower and -1 when it is higher; within the last half
        // unit it flips, so the tilt turns back toward level.
        if (nextTile.Center.y > myTransform.position.y)
        {
          multiplier = -1;
        }

        if (newDistance < 0.5f)
        {
          multiplier = -multiplier;
        }

        // Pitch changes at 70 degrees per cell time, scaled by the frame's share of it.
        myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x + 70*multiplier * (Time.deltaTime / curTimePerCell),
                                              myTransform.eulerAngles.y,
                                              myTransform.eulerAngles.z);

        var rotationX = myTransform.eulerAngles.x;
        // eulerAngles.x reads back in 0..360, and the allowed bands are 0..35 and 325..360. A
        // value outside them is clamped to the nearer band, split at 90: e.g. 40 becomes 35 and
        // 300 becomes 325.
        if (rotationX > TiltAngle && rotationX<325)
        {
          rotationX = rotationX < 90 ? TiltAngle : 325;
          myTransform.eulerAngles = new Vector3(rotationX, myTransform.eulerAngles.y, myTransform.eulerAngles.z);
        }
      }
    }
    #endregion

    if (Behave == UnitBehave.Rotate)
    {
      Debug.DrawRay(myTransform.position, Vector3.up, Color.yellow);
    }
  }

  /// <summary>
  /// Called by iTween through the oncomplete name given in RotateStart.
  /// </summary>
  public void iTweenRotationFinished()
  {
    Behave = UnitBehave.MoveStart;
  }

  private float GetFullRotationTime()
  {
    // E.g. a timePerCellBonus of 0.5 gives 1 + 0.5 = 1.5 seconds.
    return RotationTime + RotationTime * timePerCellBonus;
  }

// --------------------------------------------------------------------------------------------------------------------
  protected override void resetSpeed()
  {
    UpdateMoveParameters();
  }

  private void UpdateMoveParameters()
  {
    curTimePerCell = GetFullTimePerCell(nextTile.TerrType);
    // The direction is recomputed from the live position, so it always points at nextTile's
    // center.
    curMoveDirection = nextTile.Center - myTransform.position;
    curMoveDirection.Normalize();
  }
// --------------------------------------------------------------------------------------------------------------------
  public override void DebugInfo() { }
}
