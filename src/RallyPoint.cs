/*
 * Runs the rally point at the centre of the base. Init caches the renderers of the "Healthy" and
 * "Broken" children and subscribes to the lose event. Each wake-up then does several things in
 * order: it keeps one shadow, raises the object, builds its cell and publishes it to Map and to
 * the static fields, spawns a pooled gate, marks the radar-power cells on the map tiles, and
 * subscribes to tower-creation, radar and gate-restore events, which hibernate removes. Every
 * frame, Update returns to the pool any container flagged OBJECT_UNIT that stands on this tile and
 * takes away a life.
 */
using UnityEngine;

public class RallyPoint : ContainerComponent
{
    /// <summary>
    /// Set on each wake-up from the raised position, so it is only meaningful after the first
    /// wake-up.
    /// </summary>
    public static Vector3 RallyPointPosition { get; private set; }

    private enum RallyModel
    {
        Healthly,
        Broken
    }

    public GameObject gatePrefab;

    /// <summary>
    /// Base radius of radar power in cells; the skill bonus in radiusBonus is added to it.
    /// </summary>
    public int powerRadius = 9;

    private Cell myCell;
    private Renderer[] healthyRenderers;
    private Renderer[] brokenRenderers;
    /// <summary>
    /// Read once in Init and handed unchanged to each tower whose tile is in powerCells.
    /// </summary>
    private float buffBaseFactor;
    private int radiusBonus;
    /// <summary>
    /// Has the same length as the coverage grid; slots outside the radius keep their default value,
    /// and callers compare against its entries rather than counting them.
    /// </summary>
    private Cell[] powerCells;
    /// <summary>
    /// Rebuilt on every wake-up around the rally cell, so it holds the most recently woken rally
    /// point.
    /// </summary>
    public static Cell[] RallyCells;
    /// <summary>
    /// Set through Orient before wake-up; WakeUp uses it to choose which shadow to keep.
    /// </summary>
    Orientation orient = Orientation.vertical;

    #region implemented abstract members of ContainerComponent

    /// <summary>
    /// The true argument makes the arrays include renderers on inactive children, so both models
    /// can be toggled later.
    /// </summary>
    public override void Init_DontCallMeManually()
    {
        Transform t;

        t = myTransform.Find("Healthy");
        if (t != null)
        {
            healthyRenderers = t.GetComponentsInChildren<Renderer>(true);
        }

        t = myTransform.Find("Broken");
        if (t != null)
        {
            brokenRenderers = t.GetComponentsInChildren<Renderer>(true);
        }

        ShowHealthyModel();
        EventManager.onLoose += OnLoseGame;

        // Sets the base yaw of 90 degrees that the Orient setter adds onto.
        myTransform.eulerAngles = new Vector3(0, 90, 0);

        buffBaseFactor = GamePlay.SkillManager.GetSkillBonus(SkillTitle.BuffBaseBase);
    }

    public Orientation Orient
    {
        // The setter adds to the current angles instead of assigning them, so each horizontal
        // assignment turns the object another 90 degrees.
        set
        {
            orient = value;
            if (orient == Orientation.horizontal)
                myTransform.eulerAngles += new Vector3(0, 90, 0);
        }
    }

    void SavePassedUnits()
    {
    }

    void SetPassedUnits()
    {
    }

    void ReportPassedUnits()
    {
    }


    public override void WakeUp_DontCallMeManually()
    {
        // Keeps the shadow that matches the orientation by destroying the other; a later wake-up
        // finds it already gone.
        Transform shadow = myTransform.Find(orient == Orientation.vertical ? "mine_shadow_h" : "mine_shadow_v");
        if (shadow != null) Destroy(shadow.gameObject);

        //bring rally point above the ground
        myTransform.position += new Vector3(0, 0.1f, 0);

        // The cell is built after the 0.1 lift, so it comes from the raised position.
        myCell = new Cell(myTransform.position);
        Map.RallyCell = myCell;
        // A fresh gate is taken from the pool on every wake-up and placed at the "GatePosition"
        // child.
        Container gatePrefabContainer = ObjectPool.Get(gatePrefab);
        gatePrefabContainer.WakeUp(transform.Find("GatePosition"));

        // The skill bonus is kept beside the field, so every wake-up powers the same radius.
        radiusBonus = (int)GamePlay.SkillManager.GetSkillBonus(SkillTitle.RadiusBase);
        
        SetupPowerCells(powerRadius + radiusBonus);

        // These subscriptions are made on each wake-up and removed on hibernate.
        EventManager.onTowerCreate += SetBaseBonusFactorToTower;
        EventManager.InvalidateRadarPower += onInvalidateRadarPower;
        EventManager.OnRestoreGate += OnRestoreGate;

        // Radius 2 gives a 5 by 5 square, so RallyCells holds 25 cells centred on myCell.
        SetupRallyCells(2, myCell);
        RallyPointPosition = myTransform.position;

        Map.Tiles.SetDefaultHighTilesPriority(myCell, 3);
    }

    /// <summary>
    /// Rebuilds the base after a gate restoration: it spawns and heals a new gate, resets lives to
    /// the configured starting value and updates the HUD from GamePlay.Lives, which is assigned
    /// first, before it unpauses.
    /// </summary>
    void OnRestoreGate()
    {
        ButtonRestoreGate.SucceededGateRestorationCounter++;
        Container gatePrefabContainer = ObjectPool.Get(gatePrefab);
        gatePrefabContainer.WakeUp(transform.Find("GatePosition"));
        gatePrefabContainer.myGameObject.GetComponentInChildren<Gate>().ResetHP();
        GamePlay.Lives = GameSettings.settings.system.starting_lives;
        myGUI.HUD.Lives = GamePlay.Lives;
        GamePlay.UnpauseGame();
    }

    /// <summary>
    /// Checks the tower's tile cell against every power cell. isBase stays true only when no power
    /// cell matches, and such towers are left unchanged; towers inside the radius receive
    /// buffBaseFactor.
    /// </summary>
    void SetBaseBonusFactorToTower(Container c)
    {
        bool isBase = true;
        foreach (Cell cell in powerCells)
        {
            if (cell == Map.Tiles[c.myTransform].myCell)
            {
                isBase = false;
                break;
            }
        }

        if (isBase)
            return;

        c.Shoot.SetBuffBaseBonus(buffBaseFactor);
    }

    public override void Hibernate_DontCallMeManually()
    {
        EventManager.InvalidateRadarPower -= onInvalidateRadarPower;
        EventManager.onTowerCreate -= SetBaseBonusFactorToTower;
        EventManager.OnRestoreGate -= OnRestoreGate;
        ShowHealthyModel();
    }

    /// <summary>
    /// Marks the power cells again with the same radius, using the current myCell.
    /// </summary>
    void onInvalidateRadarPower()
    {
        SetupPowerCells(powerRadius + radiusBonus);
    }

    /// <summary>
    /// Checks only the single tile under the rally point; any container there that is not flagged
    /// OBJECT_UNIT is ignored.
    /// </summary>
    void Update()
    {
        Container c = Map.Tiles[myTransform.position].Unit;
        if (!(c != null && c.HasFlag(ContainerFlags.OBJECT_UNIT)))
        {
            return;
        }

        c.ReturnToPool();
        GamePlay.DecreaseLives();
    }

    /// <summary>
    /// Marks every map cell within coverageRadius of myCell as having radar power. myCell must
    /// already be set, as it is in WakeUp before the call. Offsets inside the radius are stored in
    /// a (2r+1) by (2r+1) grid at index gridX*size+gridY. For example, with r = 9 the grid has
    /// 19×19 = 361 slots; (9,0) lies at distance 9 &lt; 9.5 and is kept, while (7,7) lies at about
    /// 9.9 and is left empty.
    /// </summary>
    private void SetupPowerCells(int coverageRadius)
    {
        int coverageSize = coverageRadius * 2 + 1;
        Cell[] coverageMap = new Cell[coverageSize * coverageSize];
        for (int x = -coverageRadius; x <= coverageRadius; x++)
            for (int y = -coverageRadius; y <= coverageRadius; y++)
            {
                Cell testCell = new Cell(x, y);
                if (!IsCellInRadius(testCell, coverageRadius)) continue;
                int gridX = x + coverageRadius;
                int gridY = y + coverageRadius;
                coverageMap[gridX * coverageSize + gridY] = testCell;
            }
        // Slots left empty in the grid, and any offset equal to Cell.zero, are skipped, so those
        // indexes of powerCells keep their default value.
        powerCells = new Cell[coverageMap.Length];
        for (int k = 0; k < coverageMap.Length; k++)
        {
            if (coverageMap[k] != Cell.zero)
            {
                // Turns the relative offset into an absolute map cell by adding the rally cell's
                // coordinates.
                Cell cell = new Cell(myCell.x + coverageMap[k].x, myCell.z + coverageMap[k].z);
                Map.Tiles[cell].HasRadarPower = true;
                powerCells[k] = cell;
            }
        }
    }

    /// <summary>
    /// Unlike the power cells, this fills the whole square with no distance test. Cells are written
    /// row by row from the lower corner, so the index is (i+r)*size+(j+r).
    /// </summary>
    static void SetupRallyCells(int coverageRadius, Cell myCell)
    {
        int coverageSize = coverageRadius * 2 + 1;
        RallyCells = new Cell[coverageSize * coverageSize];
        int k = 0;
        for (int i = -coverageRadius; i <= coverageRadius; i++)
        {
            for (int j = -coverageRadius; j <= coverageRadius; j++)
            {
                Cell cell = new Cell(i + myCell.x, j + myCell.z);
                RallyCells[k] = cell;
                k++;
            }
        }
    }

    /// <summary>
    /// Uses the Euclidean distance against radius + 0.5. With radius 2, offset (2,1) is at about
    /// 2.24 and counts, while (2,2) is at about 2.83 and does not.
    /// </summary>
    private static bool IsCellInRadius(Cell testCell, int testRadius)
    {
        float distanceDelta = testRadius + 0.5f;
        float distance = Mathf.Sqrt(testCell.x * testCell.x + testCell.z * testCell.z);
        return (distance < distanceDelta);
    }


    /// <summary>
    /// Relies on Init having filled both renderer arrays. It disables one set before enabling the
    /// other, so no frame shows both models.
    /// </summary>
    void ShowHealthyModel()
    {
        foreach (var renderer in brokenRenderers)
        {
            renderer.enabled = false;
        }
        foreach (var renderer in healthyRenderers)
        {
            renderer.enabled = true;
        }
    }

    void ShowBrokenModel()
    {
        foreach (var renderer in healthyRenderers)
        {
            renderer.enabled = false;
        }
        foreach (var renderer in brokenRenderers)
        {
            renderer.enabled = true;
        }
    }

    /// <summary>
    /// Subscribed once in Init; switches to the broken model when the game is lost.
    /// </summary>
    private void OnLoseGame()
    {
        ShowBrokenModel();
    }
    #endregion
}
