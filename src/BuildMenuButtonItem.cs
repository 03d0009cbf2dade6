using UnityEngine;

/// <summary>
/// A tower item of MenuBuildTurret. It shows the tower's build price and is locked while the money
/// is short. A press starts placing its tower (the menu's "TurretToSpawn"), so a finger can drag
/// it straight onto the map.
/// </summary>
public sealed class BuildMenuButtonItem : ButtonBase
{
    public GameObject TurretToSpawn;

    /// <summary>
    /// Set when a press on an item locked the camera for a drag; a cell's touch cancel unlocks it.
    /// </summary>
    public static bool CameraLocked { get; set; }

    private XmlTagsUnitType towerType;

    protected override void PostWakeUp()
    {
        // A pooled instance is borrowed only to read the tower's unit type, as the menu does.
        Container turret = ObjectPool.Get(TurretToSpawn);
        towerType = turret.Shoot.UnitType;
        turret.ReturnToPool();

        CheckState(true);
        EventManager.onMoneyChange += OnMoneyChange;
    }

    public override void Hibernate_DontCallMeManually()
    {
        EventManager.onMoneyChange -= OnMoneyChange;
        base.Hibernate_DontCallMeManually();
    }

    // Price and lock follow the money and the tower count as they change (a change of 0).
    private void OnMoneyChange(float delta)
    {
        CheckState(false);
    }

    /// <summary>
    /// Shows the current build price and locks the item while it is not affordable; with
    /// resetSelection a pressed item is set back to Up as well.
    /// </summary>
    public void CheckState(bool resetSelection)
    {
        int cost = (int)TowerCost.GetTowerBuildCostByType(towerType);
        SubStringDigital = cost;

        if (GamePlay.Money < cost)
        {
            State = ButtonState.Locked;
        }
        else if (resetSelection || State == ButtonState.Locked)
        {
            State = ButtonState.Up;
        }
    }

    protected override void Pressed()
    {
        base.Pressed();
        // The item is Down only while pressed, so Down here means the base press was accepted
        // (not locked, not blocked by a blocking menu, buttons not disabled).
        if (State != ButtonState.Down)
        {
            return;
        }

        CameraLocked = true;
        CameraGame.ScrollLock = true;
        // Resetting sets every item Up, this one too, so it is set Down again after.
        parentMenu.Command(iTween.Hash("ResetButtons", true, "TurretToSpawn", TurretToSpawn));
        State = ButtonState.Down;
    }

    protected override void Action()
    {
        // A tap ended on the item itself, so no drag holds the camera.
        CameraLocked = false;
    }
}
