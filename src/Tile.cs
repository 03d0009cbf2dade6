using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One grid cell of the map, covering [x, x+1) x [z, z+1): its terrain, the object standing on it,
/// the unit that has claimed it, whether it can be walked and built on, its radar power, the towers
/// searching it, its scenery and the fallen parts lying on it.
/// </summary>
public class Tile
{
    /// <summary>
    /// Ground height of the plateau; the map is flat, so every tile's centre lies at this height.
    /// </summary>
    public const float HEIGHT_PLATO = 0f;

    private readonly int x;
    private readonly int z;
    private TerrainType terrType = TerrainType.Rock;
    private bool movable = true;
    private bool buildable = true;
    private bool hasRadarPower;
    private Container unit;
    private Renderer landscapeRenderer;
    private Container doodadContainer;
    private Doodad doodad;
    private readonly List<DestructablePartsHP> chunks = new List<DestructablePartsHP>();
    /// <summary>
    /// Searching towers per damage category: explosive, energy, kinetic.
    /// </summary>
    private readonly int[] searchingTowers = new int[3];

    public event BoolEventHandler RadarPowerChange;

    public Tile(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public Cell myCell
    {
        get { return new Cell(x, z); }
    }

    public float Height
    {
        get { return HEIGHT_PLATO; }
    }

    public Vector3 Center
    {
        get { return new Vector3(x + 0.5f, Height, z + 0.5f); }
    }

    /// <summary>
    /// A change of terrain or passability reaches the flow fields' resistance maps at once.
    /// </summary>
    public TerrainType TerrType
    {
        get { return terrType; }
        set
        {
            if (terrType == value) return;
            terrType = value;
            Pathing.UpdateTerrainResistanceMaps();
        }
    }

    public bool Movable
    {
        get { return movable; }
        set
        {
            if (movable == value) return;
            movable = value;
            Pathing.UpdateTerrainResistanceMaps();
        }
    }

    /// <summary>
    /// The landscape piece shown on this cell, placed under the map's landscape holder.
    /// </summary>
    public GameObject LandscapePrefab
    {
        set
        {
            var landscape = (GameObject)Object.Instantiate(value, Center, value.transform.rotation);
            landscape.transform.parent = Map.TransformLandscape;
            landscapeRenderer = landscape.GetComponentInChildren<Renderer>();
        }
    }

    public Material ObjMaterial
    {
        set
        {
            if (landscapeRenderer != null)
            {
                landscapeRenderer.material = value;
            }
        }
    }

    /// <summary>
    /// The object on the tile; without one, a fallen part lying here counts as the occupant.
    /// </summary>
    public Container Unit
    {
        get
        {
            if (unit == null && chunks.Count > 0)
            {
                return chunks[0].parentContainer;
            }
            return unit;
        }
        set { unit = value; }
    }

    public Container Reserved { get; set; }

    /// <summary>
    /// A unit may enter now: the tile is passable, and nobody stands on or has claimed it.
    /// </summary>
    public bool MovableNow
    {
        get { return Movable && Unit == null && Reserved == null; }
    }

    /// <summary>
    /// A tower may be built: free, powered plateau not blocked by scenery.
    /// </summary>
    public bool Buildable
    {
        get { return buildable && TerrType == TerrainType.Plato && Unit == null && Reserved == null && HasRadarPower; }
        set { buildable = value; }
    }

    public TilePriority Priority { get; set; }

    public TilePriority DefaultPriority { get; set; }

    public void ResetPriority()
    {
        Priority = DefaultPriority;
    }

    public bool HasRadarPower
    {
        get { return hasRadarPower; }
        set
        {
            if (hasRadarPower == value) return;
            hasRadarPower = value;
            if (RadarPowerChange != null)
            {
                RadarPowerChange(value);
            }
        }
    }

    /// <summary>
    /// Counts a tower searching this tile. The nine attack towers come in threes per category
    /// (rlauncher, grad, topol; diz, dizplus, panic; spark, minigun, mortar); radars are not counted.
    /// </summary>
    public void AddSearchingTower(XmlTagsUnitType tower)
    {
        if ((int)tower < 9)
        {
            searchingTowers[(int)tower / 3]++;
        }
    }

    public void RemoveSearchingTower(XmlTagsUnitType tower)
    {
        if ((int)tower < 9)
        {
            searchingTowers[(int)tower / 3]--;
        }
    }

    /// <summary>
    /// How many damage categories search this tile.
    /// </summary>
    public TileComboStatus ComboStatus
    {
        get
        {
            int categories = 0;
            for (int i = 0; i < searchingTowers.Length; i++)
            {
                if (searchingTowers[i] > 0) categories++;
            }
            return (TileComboStatus)categories;
        }
    }

    public Doodad Doodad
    {
        get { return doodad; }
    }

    /// <summary>
    /// True once scenery was placed here, even after it is gone, so the save can record it removed.
    /// </summary>
    public bool GotDoodadByDefault { get; private set; }

    public void AddDoodad(Container c, bool randomPosition)
    {
        AddDoodad(c, Map.TransformDoodads, randomPosition);
    }

    public void AddDoodad(Container c, Transform parent, bool randomPosition)
    {
        doodadContainer = c;
        doodad = c.myGameObject.GetComponentInChildren<Doodad>();
        c.myTransform.parent = parent;
        if (randomPosition)
        {
            c.myTransform.position = Center + new Vector3(Random.Range(-0.3f, 0.3f), 0f, Random.Range(-0.3f, 0.3f));
        }
        GotDoodadByDefault = true;
    }

    /// <summary>
    /// The doodad's container may have been pooled by someone else, such as a landing part.
    /// </summary>
    public bool IsDoodadExists()
    {
        return doodadContainer != null && doodadContainer.alive;
    }

    public void RemoveDoodad()
    {
        if (IsDoodadExists())
        {
            doodadContainer.ReturnToPool();
        }
        ForgetDoodad();
    }

    public void disturbDoodad()
    {
        disturbDoodad(false);
    }

    public void disturbDoodad(bool instant)
    {
        if (doodad != null)
        {
            doodad.Disturb(instant);
        }
    }

    /// <summary>
    /// A doodad without a collapse animation is gone at once; one with it calls RemoveDoodad when the
    /// animation ends.
    /// </summary>
    public void collapseDoodad()
    {
        if (doodad != null && doodad.Collapse())
        {
            ForgetDoodad();
        }
    }

    private void ForgetDoodad()
    {
        // Scenery that blocked the tile stops blocking it.
        if (doodad != null && doodad.BlockTile)
        {
            Buildable = true;
            Movable = true;
        }
        doodad = null;
        doodadContainer = null;
    }

    public void AddDestructableChunk(DestructablePartsHP chunk)
    {
        chunks.Add(chunk);
    }

    public void RemoveDestructableChunk(DestructablePartsHP chunk)
    {
        chunks.Remove(chunk);
    }
}
