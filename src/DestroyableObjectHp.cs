/*
 * Gives destroyable map objects hit points that persist across saves. On wake-up it records its
 * tile. In a new game it takes InitialHp; in a loaded game it restores the saved hit points by
 * cell, or destroys itself silently when there is no record. SaveParams writes one record per cell
 * on every save event. On hibernation it raises Death, points its child DeathEffectSpawners away
 * from nearby roads and refreshes map selection.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class DestroyableObjectHp : HP
{
    [SerializeField] private float _hitpointsMultiplier = 1f;

    private Cell _currentCell;
    private Tile _currentTile = null;

    private bool _spawnDisabled = false;
		
	#region unity

	public override void Init_DontCallMeManually ()
	{
		base.Init_DontCallMeManually ();
		
		InitialArmor = 0;
		
		Ablate = 0;
		
		parentContainer.FriendlyStatus = FriendlyStatuses.CPU1;
	}
	
	public override void WakeUp_DontCallMeManually ()
	{
        base.WakeUp_DontCallMeManually();

        EventManager.onBeforeSave += SaveParams;

        // The tile and cell are read once here and serve as the save key.
        _currentTile = Map.Tiles[this.transform];
        _currentCell = _currentTile.myCell;
        _spawnDisabled = false;

        if (!GamePlay.IsNewGame)
        {
            // Objects at 1 hp or below aren't saved, so a missing record means the object was
            // destroyed. It comes back with 1 hp and removes itself without debris.
            var savedDestructableInformation = Singleton<DestructablePartsSaveContainer>.Instance.ObjectsInformation.FirstOrDefault(x => x.TileX == _currentCell.x && x.TileZ == _currentCell.z);
            if (savedDestructableInformation == null)
            {
                this.hp = 1f;
                StartCoroutine(DeathCoroutine());
            }
            else
            {
                this.hp = savedDestructableInformation.HitPoints;
            }
        }
        else
        {
            
            this.hp = this.InitialHp;
            this.armor = this.InitialArmor;
        }
	}

    public IEnumerator DeathCoroutine()
    {
        GlobalStats.Log(FlurryEvents.Game_ObjectDestroyed, "Planet", GamePlay.PlanetType.ToString(), "Mission", GamePlay.MissionIndex.ToString(CultureInfo.InvariantCulture), "Time", Time.timeSinceLevelLoad.ToString(CultureInfo.InvariantCulture));

        yield return new WaitForEndOfFrame();
        var destructableParts = gameObject.GetComponentsInChildren<DeathEffectSpawner>();
        foreach(var deathSpawner in destructableParts)
        {
            // Children spawn no debris, and _spawnDisabled makes CalculateSpawnDirection skip, so
            // an object destroyed in an earlier session vanishes quietly.
            deathSpawner.SpawnEnabled = false;
        }
        _spawnDisabled = true;
        ReturnToPool();
        yield return null;
    }
		
	public override void Hibernate_DontCallMeManually ()
	{
		RaiseDeathEvent();
        
		EventManager.onBeforeSave -= SaveParams;

        CalculateSpawnDirection();

		base.Hibernate_DontCallMeManually ();
        Map.RefreshSelectionMode();
	}

    #endregion

    private void CalculateSpawnDirection()
    {
        if (_spawnDisabled)
            return;

        // Collects each distinct road tile within a 5 by 5 square around the tile of every child
        // tile setter.
        int radius = 2;
        var totalTiles = new List<Tile>();
        var tilesSetters = gameObject.GetComponentsInChildren<PlatoTileSetter>();
        foreach (var tileSetter in tilesSetters.Where(x => x.CurrentTile != null))
        {
            var tile = tileSetter.CurrentTile;
            var center = tile.myCell;
            for (int x = center.x - radius; x <= center.x + radius; x++)
            {
                for (int z = center.z - radius; z <= center.z + radius; z++)
                {
                    var checkingTile = Map.Tiles[x, z];
                    if (checkingTile.TerrType == TerrainType.Road && !totalTiles.Contains(checkingTile))
                    {
                        totalTiles.Add(checkingTile);
                    }
                }
            }
        }

        var direction = Vector3.zero;
        foreach (var currentTile in totalTiles)
        {
            var itemDirection = currentTile.Center - _currentTile.Center;
            Debug.DrawLine(_currentTile.Center, _currentTile.Center + itemDirection, Color.red, 20f);
            // Each road tile adds its unit vector divided by its distance, so nearer roads weigh
            // more. A road 2 units east adds 0.5 east and one 4 units west adds 0.25 west, for a
            // net of 0.25 east.
            direction += itemDirection.normalized / itemDirection.magnitude;
        }
        direction.y = 0;
        // The flattened sum is normalized. With no road tiles it stays zero, which makes each
        // DeathEffectSpawner choose a random direction.
        var spawnDirection = direction.normalized;
        var destructableParts = gameObject.GetComponentsInChildren<DeathEffectSpawner>();
        foreach (var item in destructableParts)
        {
            item.SpawnDirection = spawnDirection;
        }
    }

    private void SaveParams()
    {
        if (this.hp <= 1)
            return;

        try
        {
            var destructableObjectInfo = new DestructableObjectInfo()
            {
                TileX = _currentCell.x,
                TileZ = _currentCell.z,
                HitPoints = this.hp
            };
            // Any older record for the same cell is removed first, so each cell keeps one entry.
            // Exceptions are swallowed and leave the save without this object.
            Singleton<DestructablePartsSaveContainer>.Instance.ObjectsInformation.RemoveAll(x => x.TileX == _currentCell.x && x.TileZ == _currentCell.z);
            Singleton<DestructablePartsSaveContainer>.Instance.ObjectsInformation.Add(destructableObjectInfo);
        }
        catch
        {
        }
    }
    public override void setKit(int kit)
    {
        var parsedKit = GameSettings.settings.parsed_building_list[XmlTagsUnitType.destroyable].parsed_kit_list[kit];
        // Kit hp is scaled by the per-prefab multiplier: kit hp 200 with a multiplier of 1.5 gives
        // 300.
        InitialHp = parsedKit.hp * _hitpointsMultiplier;
    }
}
