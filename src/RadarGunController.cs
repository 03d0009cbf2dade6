/*
 * Turns a tower gun into a radar that never picks a target and instead marks its search cells as
 * having radar power. It claims its tile on wake-up and subscribes to radar-power invalidation,
 * re-marking its cells whenever that event fires. On hibernate it unsubscribes, clears its cells
 * and requests another invalidation. Setting a gun kit also re-marks the cells.
 */
using System.Linq;

using UnityEngine;

public class RadarGunController : TowerGunController
{
    //Constructor
    public RadarGunController()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();
        var thisCell = Map.Tiles[myTransform];
        thisCell.Unit = parentContainer;

        EventManager.InvalidateRadarPower += onInvalidateRadarPower;
        Map.InvalidateRadarPower();
    }

    public override void Hibernate_DontCallMeManually()
    {
        EventManager.InvalidateRadarPower -= onInvalidateRadarPower;
        DeprovidePower();

        base.Hibernate_DontCallMeManually();
    }

    void onInvalidateRadarPower()
    {
        ProvidePower();
    }

    protected override void TranslateSearchCellsToFixed()
    {
        // Turns relative offsets into absolute cells by adding this object's cell and drops zero
        // offsets: at cell (5,7), offsets (0,0), (1,0) and (-1,0) become (6,7) and (4,7).
        Cell[] searchCellsTranslated = new Cell[searchCells.Length];

        int index = 0;
        Cell objCell = new Cell(myTransform);
        // create new array with mixed coordinates
        for (int i = 0; i < searchCells.Length; i++)
        {
            if (searchCells[i] == Cell.zero) continue;
            searchCellsTranslated[i] = searchCells[i]+objCell;
            index++;
        }

        searchCells = new Cell[index];
        index = 0;
        foreach(var cell in searchCellsTranslated.Where(t=>t!=Cell.zero))
        {
            searchCells[index] = cell;
            index++;
        }
    }

    public int GetCoverageRadius()
    {
        return coverageRadius;
    }

    protected void ProvidePower()
    {
        for (int i = 0; i < searchCells.Length; i++)
        {
            Map.Tiles[searchCells[i]].HasRadarPower = true;
        }
        Map.RefreshSelectionMode();
    }

    protected void DeprovidePower()
    {
        for (int i = 0; i < searchCells.Length; i++)
        {
            Map.Tiles[searchCells[i]].HasRadarPower = false;
        }
        Map.InvalidateRadarPower();
        Map.RefreshSelectionMode();
    }

    protected override Container searchTarget()
    {
        return null;
    }

    public override void SetGunKit(int kit)
    {
        base.SetGunKit(kit);
        ProvidePower();
    }
}
