/*
 * Movement component that keeps its unit idle: after the base update each frame it forces Idle
 * with a tiny idle counter, and its other hooks do nothing.
 */
using System;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Empty class. Did not find a way to make clean non working container.
/// </summary>
public class DestructableMove : iMove
{
    #region static things
    private const float tiltAngle = 35f;
    private float rotationTime = 1f;
    #endregion

    #region unity
    protected override void PostInit()
    {

    }


    protected override void PostWakeUp()
    {

    }
    #endregion

    #region update methods
    protected override void PostUpdate()
    {
        base.PostUpdate();
        Behave = UnitBehave.Idle;
        idleCounter = 0.01f;
    }
    #endregion selectors

    private float getFullRotationTime()
    {
        // Base time plus the bonus fraction: 1 second with a 0.5 bonus gives 1.5.
        return rotationTime + rotationTime * timePerCellBonus;
    }

    protected override void resetSpeed()
    {

    }

    public override void DebugInfo()
    {

    }
}
