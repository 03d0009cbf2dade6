/*
 * Marks the tile under this object as rock while awake, optionally claiming it for the parent
 * container. On hibernate it restores the tile's original terrain and clears its unit.
 * OnDrawGizmos outlines the tile in the editor.
 */
using UnityEngine;

public class PlatoTileSetter :ContainerComponent
{
    private Tile _currentTile;
    private TerrainType _cachedTerrainType;
    [SerializeField]
    private bool _isBasement = false;
    [SerializeField]
    private bool _overrideContainer = true;

    public Tile CurrentTile
    {
        get
        {
            return _currentTile;
        }
    }

    public override void Init_DontCallMeManually()
    {
  
    }

    public override void WakeUp_DontCallMeManually()
    {
        _currentTile = Map.Tiles[transform];
        if (_overrideContainer)
        {
            _currentTile.Unit = parentContainer;
        }
        // The original terrain is cached before it is overwritten so that Hibernate can put it
        // back.
        _cachedTerrainType = _currentTile.TerrType;
        _currentTile.TerrType = TerrainType.Rock;
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Covers a hibernate with no prior wake-up by resolving the tile from the current
        // position; its terrain was never overridden, so it is kept.
        if (_currentTile == null)
        {
            _currentTile = Map.Tiles[transform];
            _cachedTerrainType = _currentTile.TerrType;
        }
        if (_currentTile != null)
        {
            _currentTile.Unit = null;
            _currentTile.TerrType = _cachedTerrainType;
            _currentTile = null;
        }
    }

    void OnDrawGizmos()
    {
        // In the shown code _isBasement only picks the gizmo color: cyan for a basement, red
        // otherwise.
        Gizmos.color = _isBasement? Color.cyan: Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(1f, 0, 1f));
    }
}
