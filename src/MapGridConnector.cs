/*
 * Ties a container to the map tile under its transform: the tile's Unit points back at the
 * container, and the tile can optionally take a chosen terrain type and stop being movable. Update
 * follows the transform each frame and hands the claim and the override from the old tile to the
 * new one, putting back the saved terrain and movable flag. Hibernate releases claims and
 * reservations held by this container on both the current and the last tile, then restores the
 * saved values.
 */
using UnityEngine;

public class MapGridConnector : ContainerComponent
{
    [SerializeField]
    private bool _overrideTerrainType=false;
    [SerializeField]
    private bool _affectMovable=false;
    private bool _oldMovable;
    /// <summary>
    /// Tile last claimed; the saved terrain and movable fields always hold this tile's original
    /// values.
    /// </summary>
    private Tile _prevTile;
    private TerrainType _oldTerrainType;
    [SerializeField]
    private TerrainType _newTerrainType = TerrainType.Rock;

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        // The transform indexer reads the transform's position, so this resolves the same tile
        // that Update looks up by position.
        Tile tile = Map.Tiles[myTransform];
        tile.Unit = parentContainer;
        if (_overrideTerrainType)
        {
			_oldTerrainType = tile.TerrType;
			tile.TerrType = _newTerrainType;
            if (_affectMovable)
            {
                _oldMovable = tile.Movable;
                tile.Movable = false;
            }
        }

        _prevTile = tile;
    }

    public override void Hibernate_DontCallMeManually()
    {
        Tile tile = Map.Tiles[myTransform];
        if (tile.Unit == parentContainer)
        {
            tile.Unit = null;
        }

        // The object may have moved off the tile it last claimed, so both tiles are checked, and
        // only claims that belong to this container are cleared.
        if (_prevTile.Unit == parentContainer)
        {
            _prevTile.Unit = null;
        }

        if (tile.Reserved == parentContainer)
        {
            tile.Reserved = null;
        }

        if (_prevTile.Reserved == parentContainer)
        {
            _prevTile.Reserved = null;
        }


        // Terrain and movable are restored on the last recorded tile, whose values were saved.
        if (_overrideTerrainType)
        {
            _prevTile.TerrType = _oldTerrainType;
            if (_affectMovable)
            {
                _prevTile.Movable = _oldMovable;
            }
        }
    }

    private void Update()
    {
        Tile tile = Map.Tiles[myTransform.position];
        if (tile != _prevTile)
        {
            _prevTile.Unit = null;
            tile.Unit = parentContainer;
            if (_overrideTerrainType)
            {
                // The old tile is restored before the new tile's values are saved, which keeps
                // each saved value paired with the tile it came from.
                _prevTile.TerrType = _oldTerrainType;
                _oldTerrainType = tile.TerrType;
                tile.TerrType = _newTerrainType;
                if (_affectMovable)
                {
                    _prevTile.Movable = _oldMovable;
                    _oldMovable = tile.Movable;
                    tile.Movable = false;
                }
            }
            _prevTile = tile;
        }
        else if (tile.Unit != parentContainer)
        {
            // Same tile, but another unit has claimed it: take it back and override it again; the
            // values saved when this connector first overrode the tile are kept.
            tile.Unit = parentContainer;
            if (_overrideTerrainType)
            {
                tile.TerrType = _newTerrainType;
                if (_affectMovable)
                {
                    tile.Movable = false;
                }
            }
        }
    }
}
