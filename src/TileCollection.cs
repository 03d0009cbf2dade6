/*
 * Owns the grid of map tiles and looks them up by transform, world point, cell or coordinates. Any
 * lookup outside the grid returns one shared fallback tile instead of throwing. It also sets tile
 * priorities over square areas and draws the occupancy grid for debugging.
 */
using UnityEngine;

public sealed class TileCollection
{
    private Tile[,] tilesArray;
    private int width;
    private int length;
    /// <summary>
    /// Static and recreated by each constructor, so every collection shares it, and values written
    /// through an out-of-range lookup stay visible to later ones.
    /// </summary>
    private static Tile TileZero;

    public TileCollection(int x, int z)
    {
        width = x;
        length = z;
        TileZero = new Tile(0, 0);

        tilesArray = new Tile[width, length];

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                tilesArray[i, j] = new Tile(i, j);
            }
        }
    }

    public void SetTilesPriority(Cell cell, int radius)
    {
        // Covers a square of side 2*radius+1, clipped to the grid: at cell (0,0) with radius 1,
        // tile (0,0) becomes Critical, (1,0), (0,1) and (1,1) become High, and the other five
        // positions are skipped.
        for (int dX = -radius; dX <= radius; dX++)
            for (int dZ = -radius; dZ <= radius; dZ++)
            {
                int x = cell.x + dX;
                int z = cell.z + dZ;
                if (x >= 0 && x < width && z >= 0 && z < length)
                {
                    if (dX == 0 && dZ == 0)
                        tilesArray[x, z].Priority = TilePriority.Critical;
                    else
                        tilesArray[x, z].Priority = TilePriority.High;
                }
            }
    }

    public void SetDefaultHighTilesPriority(Cell cell, int radius)
    {
        // Same square and rule as SetTilesPriority, but written to DefaultPriority.
        for (int dX = -radius; dX <= radius; dX++)
            for (int dZ = -radius; dZ <= radius; dZ++)
            {
                int x = cell.x + dX;
                int z = cell.z + dZ;
                if (x >= 0 && x < width && z >= 0 && z < length)
                {
                    if (dX == 0 && dZ == 0)
                        tilesArray[x, z].DefaultPriority = TilePriority.Critical;
                    else
                        tilesArray[x, z].DefaultPriority = TilePriority.High;
                }
            }
    }

    public void ResetTilePriorities()
    {
        for (int x = 0; x < width; x++)
            for (int z = 0; z < length; z++)
                tilesArray[x, z].ResetPriority();
    }

    public Tile this[Transform trans]
    {
        get
        {
            // Uses the transform's world position, so it returns the same tile as the Vector3
            // indexer.
            var c = new Cell(trans.position);
            return (c.x >= 0 && c.x < width && c.z >= 0 && c.z < length) ? tilesArray[c.x, c.z] : TileZero;
        }
    }

    public Tile this[Vector3 worldPoint]
    {
        get
        {
            var c = new Cell(worldPoint);
            return (c.x >= 0 && c.x < width && c.z >= 0 && c.z < length) ? tilesArray[c.x, c.z] : TileZero;
        }
    }

    public Tile this[Cell cell]
    {
        get
        {
            return (cell.x >= 0 && cell.x < width && cell.z >= 0 && cell.z < length)
                       ? tilesArray[cell.x, cell.z]
                       : TileZero;
        }
    }

    public Tile this[int x, int z]
    {
        get
        {
            return (x >= 0 && x < width && z >= 0 && z < length) ? tilesArray[x, z] : TileZero;
        }
    }

    public void debugDraw()
    {
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < length; j++)
            {
                // Draws an X across each tile, red where no unit is set and green where one is;
                // Debug.Break then pauses the editor.
                var color = (tilesArray[i, j].Unit == null) ? Color.red : Color.green;
                Debug.DrawRay(new Vector3(i, 0, j), new Vector3(1, 0, 1), color);
                Debug.DrawRay(new Vector3(i + 1, 0, j), new Vector3(-1, 0, 1), color);
            }
        }
        Debug.Break();
    }
}
