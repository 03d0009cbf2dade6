/*
 * Moves a unit along a precomputed polyline of tile centers. ResetPath follows Pathing.getNextCell
 * from the leader's position toward the rally cell, and Move advances the fraction pathPosition,
 * places a separate leader transform with iTween.PutOnPath and copies its position to the unit.
 * When the unit enters a new tile, Move walks currentPathNode forward to find the next path tile
 * and reserves it. A blocked or foreign-reserved tile, the end of the path, or a finished facing
 * tween leads to Stop, which rebuilds the path from the leader's position and returns to Idle.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class UnitMoverPath : iMove
{
  private const int maxPathNodeCount = 100;
  private const float idleWaitTime = 1f;
// ====================================================================================================================
  private Vector3[] path;
  /// <summary>
  /// Index into path of the next tile; Move only moves it forward.
  /// </summary>
  private int currentPathNode;
  /// <summary>
  /// Helper transform placed on the path; the unit looks at it and then takes its position.
  /// </summary>
  private Transform leader;
  /// <summary>
  /// Fraction of the whole path per second, set by resetSpeed.
  /// </summary>
  private float pathMoveSpeed;
  private float pathLength;
  /// <summary>
  /// Progress along path from 0 to 1; ResetPath sets it back to 0.
  /// </summary>
  private float pathPosition;
// --------------------------------------------------------------------------------------------------------------------
// ====================================================================================================================
  public UnitMoverPath() { }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostInit()
  {
    // Created once and reused across wake-ups.
    leader = new GameObject("PathLeader").transform;
    leader.parent = Map.TransformPathNodes;
  }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostWakeUp()
  {
    // ResetPath starts from leader.position, so the leader has to be moved onto the unit first.
    leader.position = myTransform.position;
    ResetPath();
  }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostHibernate()
  {
    // Stop clears the reservation and puts the unit back in Idle.
    Stop();
  }
// --------------------------------------------------------------------------------------------------------------------
  protected override void PostUpdate()
  {
    base.PostUpdate();

    #region Idle

    if (Behave == UnitBehave.Idle)
    {
      nextTile = Map.Tiles[NextCell];

      if (nextTile.MovableNow)
      {
        Debug.DrawRay(myTransform.position, Vector3.up, Color.red);

        // in right direction
        if (facedNextCell)
        {
          // Switching to Move here lets the Move block below run in this same frame.
          ReservedTile = nextTile;
          Behave = UnitBehave.Move;
        }
        // unit isn't face in right direction
        else
        {
          // FaceNextCell's tween ends by calling Stop by name, which rebuilds the path and returns
          // to Idle, where facing is checked again.
          FaceNextCell();
          return;
        }
      }
      else
      {
        Debug.DrawRay(myTransform.position, Vector3.up, Color.magenta);
        Debug.DrawLine(myTransform.position, nextTile.Center, Color.cyan);

        idleCounter += Time.deltaTime;
        // The counter is reset after the refresh, so the refresh and path rebuild happen about
        // once per second while blocked.
        if (idleCounter > idleWaitTime)
        {
          Pathing.refreshWaveMaps();
          ResetPath();
          idleCounter = 0f;
        }
      }
    }

    #endregion

    #region Move

    if (Behave == UnitBehave.Move)
    {
      Debug.DrawRay(myTransform.position, Vector3.up, Color.green);

      if (Time.deltaTime > 0f)
      {
        // Half a unit of distance expressed as a path fraction; e.g.
        // pathLength 10 gives 0.05.
        var halfUnitStep = (0.5f / pathLength);

        var deltaPosition = Time.deltaTime * pathMoveSpeed;
        // Splits the frame's advance into substeps of at most half a unit: e.g. pathLength 10
        // gives halfUnitStep 0.05, so a deltaPosition of 0.12 becomes 3 substeps of 0.04.
        var positionCount = Mathf.CeilToInt(deltaPosition / halfUnitStep);

        var deltaStep = deltaPosition / positionCount;
        // Stops early once Stop has set Behave to Idle.
        for (var i = 0; i < positionCount && Behave == UnitBehave.Move; i++)
        {
          // Each substep needs unfinished path and a free, movable next tile that is reserved by
          // this container or by nobody.
          if (pathPosition < 1f && nextTile.Movable && nextTile.Unit == null)
          {
            if (nextTile.Reserved == parentContainer || nextTile.Reserved == null)
            {
              Move(deltaStep);
            }
            else
            {
              Stop();
            }
          }
          else
          {
            Stop();
          }
        }
      }
    }

    #endregion

    if (Behave == UnitBehave.Rotate)
    {
      Debug.DrawRay(myTransform.position, Vector3.up, Color.yellow);
    }
  }
// --------------------------------------------------------------------------------------------------------------------
  private void Move(float deltaPosition)
  {
    pathPosition += deltaPosition;
    // Places the leader at the given fraction of the path's length.
    iTween.PutOnPath(leader, path, pathPosition);

    // Looks before moving, so the unit faces along the path toward the leader's new spot.
    myTransform.LookAt(leader);
    myTransform.position = leader.position;

    var newTile = Map.Tiles[myTransform];
    // Path nodes and reservations are updated only when the unit crosses into a new tile.
    if (currentTile != newTile)
    {
      currentTile = newTile;

      // Find currentPathNode
      var realTile = Map.Tiles[path[currentPathNode]];
      // Scans forward to the path node of the tile just entered; if the end of the path is reached
      // first, the unit stops.
      while (currentTile != realTile)
      {
        currentPathNode++;
        if(currentPathNode>=path.Length)
        {
          Stop();
          return;
        }
        realTile = Map.Tiles[path[currentPathNode]];
      }
      // The node after the matching one gives the next tile to reserve.
      currentPathNode++;

      if (currentPathNode < path.Length)
      {
        nextTile = Map.Tiles[path[currentPathNode]];
      }
      else
      {
        Stop();
        return;
      }

      if (nextTile.MovableNow)
      {
        ReservedTile = nextTile;
      }
      else
      {
        Stop();
      }
    }
  }

  private void ResetPath()
  {
    var points = new List<Vector3>();

    var currentPoint = leader.position;
    points.Add(currentPoint);

    // Stops at the rally cell or once the list reaches 101 points.
    while (Map.RallyCell != new Cell(currentPoint) && points.Count <= maxPathNodeCount)
    {
      currentPoint = Map.Tiles[Pathing.getNextCell(parentContainer, new Cell(currentPoint))].Center;
      points.Add(currentPoint);
    }

    if (Map.RallyCell == new Cell(currentPoint))
    {
      // When the rally cell was reached, the path ends one unit below its center.
      points.Add(currentPoint + Vector3.down);
    }

    path = points.ToArray();

    pathLength = GetPathLength();
    currentPathNode = 0;
    pathPosition = 0f;

    // resetSpeed reads pathLength, so it has to run after GetPathLength.
    resetSpeed();
  }

  private float GetPathLength()
  {
    var length = 0f;
    for (var i = 1; i < path.Length; i++)
    {
      // Sums segment lengths: e.g. points (0,0,0), (1,0,0) and (1,0,2) give 1 + 2 = 3.
      length += (path[i] - path[i - 1]).magnitude;
    }

    return length;
  }

  private void Stop()
  {
    if (leader.gameObject != null)
    {
      iTween.Stop(leader.gameObject);
    }
    // The new path starts at the leader's current position, so movement resumes from where the
    // unit halted.
    ResetPath();
    ReservedTile = null;
    Behave = UnitBehave.Idle;
  }
// --------------------------------------------------------------------------------------------------------------------
  private void FaceNextCell()
  {
    // The facing turn takes half a second; its completion calls Stop by name.
    iTween.LookTo(gameObject, iTween.Hash("axis", "y",
                                          "looktarget", nextTile.Center,
                                          "time", 0.5f,
                                          "easetype", "easeInOutQuad",
                                          "oncomplete", "Stop"));
    Behave = UnitBehave.Rotate;
  }
// --------------------------------------------------------------------------------------------------------------------
  protected override void resetSpeed()
  {
    base.resetSpeed();
    curTimePerCell = GetFullTimePerCell(TerrainType.Road);
    // Always uses Road time whatever the tile's terrain. E.g. curTimePerCell 0.5 and pathLength 10
    // give 0.2 per second, which is one unit per 0.5 s and 5 s for the whole path.
    pathMoveSpeed = 1f / (curTimePerCell * pathLength);
  }
// --------------------------------------------------------------------------------------------------------------------
  public override void DebugInfo()
  {
    // Red marks the current tile and its link to the leader; green marks the reserved tile.
    Debug.DrawRay(currentTile.Center, Vector3.up, Color.red);
    Debug.DrawLine(currentTile.Center, leader.position, Color.red);

    if (ReservedTile != null)
    {
      Debug.DrawRay(ReservedTile.Center, Vector3.up, Color.green);
      Debug.DrawLine(ReservedTile.Center, leader.position, Color.green);
    }
  }
}
