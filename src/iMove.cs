using UnityEngine;

/// <summary>
/// Base of the movers (UnitMover, UnitMoverPath, DestructableMove), reached through Container.Move.
/// Holds the state, the tiles and the time per cell; the subclasses drive the steps in PostUpdate.
/// </summary>
public abstract class iMove : ContainerComponent
{
    /// <summary>
    /// Kind of unit, set on the prefab; picks the flow field the mover follows in Pathing.
    /// </summary>
    public UnitType UnitType = UnitType.Trike;

    protected UnitBehave Behave;
    protected float idleCounter;        // seconds spent blocked
    protected float curTimePerCell;     // seconds per cell currently applied
    protected Vector3 curMoveDirection;
    protected Tile currentTile;
    protected Tile nextTile;
    protected float timePerCellBonus;   // slow bonus: 0.5 makes every cell take 1.5 times as long

    private float timePerCellBonusTimer;
    private XmlUnitSpeed speed;
    private Tile reservedTile;

    public override void Init_DontCallMeManually()
    {
        // Parts have no Shoot and no speeds; units start with their lowest kit's speeds.
        if (parentContainer.Shoot != null)
        {
            XmlUnit unit = GameSettings.settings.parsed_unit_list[parentContainer.Shoot.UnitType];
            speed = unit.parsed_kit_list[unit.minKit].speed;
        }
        PostInit();
    }

    public override void WakeUp_DontCallMeManually()
    {
        Behave = UnitBehave.Idle;
        idleCounter = 0f;
        timePerCellBonus = 0f;
        timePerCellBonusTimer = 0f;
        currentTile = Map.Tiles[myTransform];
        nextTile = currentTile;
        reservedTile = null;

        // The flow field of this kind is built from the first unit woken; parts get none.
        if (parentContainer.HasFlag(ContainerFlags.OBJECT_UNIT))
        {
            Pathing.initWaveMap(UnitTypeID, gameObject);
        }

        PostWakeUp();
    }

    public override void Hibernate_DontCallMeManually()
    {
        iTween.Stop(gameObject);
        ReservedTile = null;
        PostHibernate();
    }

    private void Update()
    {
        PostUpdate();
    }

    protected abstract void PostInit();

    protected abstract void PostWakeUp();

    protected virtual void PostHibernate() { }

    /// <summary>
    /// Runs every frame while awake; counts the slow bonus down and lifts it when it ends.
    /// </summary>
    protected virtual void PostUpdate()
    {
        if (timePerCellBonusTimer > 0f)
        {
            timePerCellBonusTimer -= Time.deltaTime;
            if (timePerCellBonusTimer <= 0f)
            {
                timePerCellBonus = 0f;
                resetSpeed();
            }
        }
    }

    /// <summary>
    /// Called after any change of speed so the subclass can recompute its timing.
    /// </summary>
    protected virtual void resetSpeed() { }

    public abstract void DebugInfo();

    public int UnitTypeID
    {
        get { return (int)UnitType; }
    }

    public UnitBehave Behaviour
    {
        get { return Behave; }
    }

    /// <summary>
    /// Seconds per cell now applied (a time, despite the name).
    /// </summary>
    public float CurrentSpeed
    {
        get { return curTimePerCell; }
    }

    public float IdleTime
    {
        get { return idleCounter; }
    }

    /// <summary>
    /// Cost left to the rally point in this unit's flow field; parts, having none, are the farthest.
    /// </summary>
    public float DistanceToBase
    {
        get
        {
            if (!parentContainer.HasFlag(ContainerFlags.OBJECT_UNIT))
            {
                return Const.MAX_FLOAT;
            }
            return Pathing.getUnitWaveValueInCell(UnitTypeID, new Cell(myTransform));
        }
    }

    public Cell NextCell
    {
        get { return Pathing.getNextCell(parentContainer); }
    }

    /// <summary>
    /// True when the unit's flat forward points at the centre of nextTile, within 5 degrees.
    /// </summary>
    protected bool facedNextCell
    {
        get
        {
            Vector3 toNext = nextTile.Center - myTransform.position;
            toNext.y = 0f;
            if (toNext.sqrMagnitude < 0.0001f)
            {
                return true;
            }
            Vector3 forward = myTransform.forward;
            forward.y = 0f;
            return Vector3.Angle(forward, toNext) < 5f;
        }
    }

    /// <summary>
    /// The tile this unit claims; setting it releases the previous claim.
    /// </summary>
    protected Tile ReservedTile
    {
        get { return reservedTile; }
        set
        {
            if (reservedTile != null && reservedTile.Reserved == parentContainer)
            {
                reservedTile.Reserved = null;
            }
            reservedTile = value;
            if (reservedTile != null)
            {
                reservedTile.Reserved = parentContainer;
            }
        }
    }

    /// <summary>
    /// Seconds per cell on a terrain with the current kit; 0 or less means the unit cannot enter.
    /// </summary>
    public float GetTimePerCell(TerrainType terrain)
    {
        switch (terrain)
        {
            case TerrainType.Road:
            case TerrainType.Spawn:
            case TerrainType.Bridge:
                return speed.road;
            case TerrainType.Plato:
                return speed.plato;
            case TerrainType.Water:
                return speed.water;
        }
        return 0f;
    }

    protected float GetFullTimePerCell(TerrainType terrain)
    {
        return GetTimePerCell(terrain) * (1f + timePerCellBonus);
    }

    public void SetTimePerCell(int rank)
    {
        speed = GameSettings.settings.parsed_unit_list[parentContainer.Shoot.UnitType].parsed_kit_list[rank].speed;
        resetSpeed();
    }

    public void SetTimePerCellBonus(float bonus, float duration)
    {
        timePerCellBonus = bonus;
        timePerCellBonusTimer = duration;
        resetSpeed();
    }

    /// <summary>
    /// Plays the prefab's drive animation, if it has one, at the start of each step.
    /// </summary>
    protected void AnimateMove()
    {
        if (animation != null)
        {
            animation.Play();
        }
    }
}
