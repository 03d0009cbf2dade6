/*
 * Computes a travel-cost field toward the map's rally cell for one unit type and lets units step
 * downhill along it. init sizes the arrays from the map, reads the unit's time per cell on road,
 * plato and water, and builds a resistance map. calculate spreads a wave from the rally cell using
 * two alternating stacks, lowering a neighbour's cost whenever it finds a cheaper route. Terrain
 * changes reach later calculations only after UpdateTerrainResistanceMap runs.
 */
using System.Collections;
using UnityEngine;

public class WaveMap
{
    private bool inited;
    /// <summary>
    /// Static, so the grid size and maxPath are shared by every WaveMap and overwritten by each
    /// init.
    /// </summary>
    private static int width;
    private static int length;
    private float[,] values;
    private float[,] terrainResistanceMap;
    /// <summary>
    /// Two buffers per axis: one holds the front being expanded and the other collects the next
    /// front; the X and Z stacks are pushed and popped in step, so each pair forms one cell.
    /// </summary>
    private UnsafeFixedStack[] WaveStackX;
    private UnsafeFixedStack[] WaveStackZ;
    /// <summary>
    /// Neighbour offsets in the order +x, +z, -z, -x; getNextCell keeps the first of equally cheap
    /// neighbours in this order.
    /// </summary>
    private static int[] dX = { 1, 0, 0, -1 };
    private static int[] dZ = { 0, 1, -1, 0 };

    private static int maxPath;

    private ArrayList cubes;

    /// <summary>
    /// These stay 1 when the object has no iMove, so every passable cell then costs 1.
    /// </summary>
    private float moveSpeedRoad = 1f;
    private float moveSpeedPlato = 1f;
    private float moveSpeedWater = 1f;

    public void init(GameObject obj)
    {

        if (inited) return;

        width = Map.Width;
        length = Map.Length;

        values = new float[width, length];
        iMove move = obj.GetComponent<iMove>();

        if (move != null)
        {
            moveSpeedRoad = move.GetTimePerCell(TerrainType.Road);
            moveSpeedPlato = move.GetTimePerCell(TerrainType.Plato);
            moveSpeedWater = move.GetTimePerCell(TerrainType.Water);
        }
        

        int max = width * length;
        WaveStackX = new UnsafeFixedStack[2];
        WaveStackZ = new UnsafeFixedStack[2];
        WaveStackX[0] = new UnsafeFixedStack(max);
        WaveStackZ[0] = new UnsafeFixedStack(max);
        WaveStackX[1] = new UnsafeFixedStack(max);
        WaveStackZ[1] = new UnsafeFixedStack(max);
        // Caps the number of wave fronts: a 20 by 30 map allows 300.
        maxPath = (width * length) / 2;

        terrainResistanceMap = new float[width, length];
        UpdateTerrainResistanceMap();

        inited = true;
    }

    private void resetMap()
    {
        for (int x = 0; x < width; x++)
            for (int z = 0; z < length; z++)
                values[x, z] = Const.MAX_FLOAT;
    }

    public void UpdateTerrainResistanceMap()
    {
        for (int x = 0; x < width; x++)
            for (int z = 0; z < length; z++)
            {
                Tile tile = Map.Tiles[x, z];
                // -1 marks a cell as impassable, both for non-movable tiles and for terrain types
                // that have no speed.
                terrainResistanceMap[x, z] = (tile.Movable) ? getTerrainResistance(tile) : -1f;
            }

    }
    private float getTerrainResistance(Tile tile)
    {
        float moveSpeed = -1f;//no access to the cell
        switch (tile.TerrType)
        {
            case TerrainType.Road:
                moveSpeed = moveSpeedRoad;
                break;

            case TerrainType.Plato:
                moveSpeed = moveSpeedPlato;
                break;

            case TerrainType.Water:
                moveSpeed = moveSpeedWater;
                break;

            // Spawn and bridge cells cost the same as road.
            case TerrainType.Spawn:
                moveSpeed = moveSpeedRoad;
                break;

            case TerrainType.Bridge:
                moveSpeed = moveSpeedRoad;
                break;
        }

        return moveSpeed;
    }

    public void calculate()
    {
        Cell target = Map.RallyCell;

        resetMap();

        int waveStep = 0;
        int i = 0;
        int j = 1;
        // The rally cell starts at 0 and every other cell at Const.MAX_FLOAT, so any reachable
        // cell ends up with a smaller cost.
        values[target.x, target.z] = 0f;
        bool prevStackEmpty = false;

        UnsafeFixedStack WaveX1 = WaveStackX[i];
        UnsafeFixedStack WaveZ1 = WaveStackZ[i];

        UnsafeFixedStack WaveX2 = WaveStackX[j];
        UnsafeFixedStack WaveZ2 = WaveStackZ[j];

        WaveX1.addValue(target.x);
        WaveZ1.addValue(target.z);

        // Each outer pass drains one front, and waveStep counts fronts; the inner loop ends only
        // when the current stack runs out and the stacks swap roles.
        while (waveStep < maxPath)
        {
            waveStep++;
            bool stackEmpty = true;
            while (stackEmpty)
            {
                int x = WaveX1.getValue();
                int z = WaveZ1.getValue();

                // -1 is treated as an empty stack and ends the current front. Two empty fronts in
                // a row mean nothing changed, so waveStep jumps to maxPath to stop the loop.
                if (x == -1 || z == -1)
                {
                    stackEmpty = false;

                    if (prevStackEmpty)
                    {
                        waveStep = maxPath;
                    }
                    else
                    {
                        prevStackEmpty = true;

                        if (i == 0)
                        {
                            i = 1;
                            j = 0;
                        }
                        else
                        {
                            i = 0;
                            j = 1;
                        }

                        WaveX1 = WaveStackX[i];
                        WaveZ1 = WaveStackZ[i];

                        WaveX2 = WaveStackX[j];
                        WaveZ2 = WaveStackZ[j];
                    }
                }
                else
                {
                    prevStackEmpty = false;

                    for (int d = 0; d < 4; d++)
                    {
                        int nextX = x + dX[d];
                        int nextZ = z + dZ[d];
                        if (nextX < 0 || nextX >= width || nextZ < 0 || nextZ >= length) continue;
                        float moveSpeed = terrainResistanceMap[nextX, nextZ];
                        if (moveSpeed <= 0) continue;

                        float value = values[x, z];
                        // The cost of entering the cell is added to the current cell's cost: from
                        // a cell worth 3 into a road cell with time 0.5, the candidate is 3.5.
                        value += moveSpeed;

                        //calculate unit-obstacle weight
                        var occupant = Map.Tiles[nextX, nextZ].Unit;
                        // A cell held by a moving unit costs more: a speed of 2 and an idle time
                        // of 0.5 add 2*3.9+0.5 = 8.3.
                        if (occupant != null && occupant.Move != null)
                        {
                            if (occupant.Move != null)
                            {
                                //wave changes when unit is moving
                                value += (occupant.Move.CurrentSpeed) * 3.9f + occupant.Move.IdleTime;
                            }
                            else
                            {
                                value += values[nextX, nextZ] + 1f;
                            }
                        }

                        // Only strict improvements are written and queued, so a cell can be pushed
                        // again whenever a cheaper route reaches it.
                        if (values[nextX, nextZ] > value)
                        {
                            values[nextX, nextZ] = value;
                            WaveX2.addValue(nextX);
                            WaveZ2.addValue(nextZ);
                        }
                    }

                }
            }
        }
    }

    public void debugShowWaveMap()
    {
        if (cubes == null)
            cubes = new ArrayList();
        else
        {
            for (int i = 0; i < cubes.Count; ++i)
                MonoBehaviour.Destroy((GameObject)cubes[i]);
            cubes = new ArrayList();
        }
        for (int i = 0; i < Map.Width; ++i)
            for (int j = 0; j < Map.Length; ++j)
            {
                // Earlier cubes are destroyed first, and then only cells with a cost below 999 get
                // a cube, placed at a height equal to their cost.
                if (values[i, j] < 999f)
                {
                    GameObject prim = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    prim.transform.position = new Vector3(Map.Tiles[i, j].Center.x, values[i, j],
                                                          Map.Tiles[i, j].Center.z);
                    cubes.Add(prim);
                }
            }
    }

    public Cell getNextCell(Container unit)
    {
        return getNextCell(new Cell(unit));
    }

    public Cell getNextCell(Cell forCell)
    {
        // Starts from the cell itself and moves only to a strictly cheaper neighbour, so at the
        // rally cell, or where no neighbour is cheaper, the same cell comes back; with neighbours
        // worth 4, 3 and 3 around a cell worth 5, the first 3 in offset order wins.
        float minValue = values[forCell.x, forCell.z];
        int minX = forCell.x;
        int minZ = forCell.z;

        for (int d = 0; d < 4; d++)
        {
            int neighbourX = forCell.x + dX[d];
            int neighbourZ = forCell.z + dZ[d];

            if (neighbourX >= 0 && neighbourX < width && neighbourZ >= 0 && neighbourZ < length)
            {
                float value = values[neighbourX, neighbourZ];
                if (value < minValue)
                {
                    minX = neighbourX;
                    minZ = neighbourZ;
                    minValue = value;
                }
            }
        }
        return new Cell(minX, minZ);
    }

    public float getWaveValue(Cell cell)
    {
        return values[cell.x, cell.z];
    }

    public bool isInited
    {
        get
        {
            return inited;
        }
    }
}
