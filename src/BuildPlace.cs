/*
 * Tracks whether the tower expected by the current build task stands on this place's tile. It
 * keeps a static count of places that have one. The task is chosen by the static KitIndex at Init,
 * which supplies the required tower types and minimum rank. While awake, the place listens to
 * tower create, destroy and rank-up events on its own tile and to game unpause. Each of these
 * re-evaluates the tile through updateBuildState. That method adjusts BuiltCount and raises the
 * ExpectedTowerBuildOnPlace or ExpectedTowerDestroyOnPlace event only when the answer flips.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildPlace : ContainerComponent 
{
	/// <summary>
	/// KitIndex must be set before Init runs; Init reads it to pick the build task.
	/// </summary>
	public static int KitIndex;

    private bool _expectedTowerBuilt = false;
    private Tile _cachedTile;
    private List<XmlTagsUnitType> _expectedTowerList = new List<XmlTagsUnitType>();
    private int _expectedTowerRank = 1;

    private static int _builtCount = 0;
    public static int BuiltCount
    {
        get { return _builtCount; }
    }
	
	/// <summary>
	/// Zeroes the shared count of places that currently hold their expected tower.
	/// </summary>
	public static void Reset ()
	{
		_builtCount = 0;
	}
	
	public override void Init_DontCallMeManually ()
	{
        if (GameSettings.settings.parsed_build_task_list.ContainsKey(KitIndex))
        {
            _expectedTowerRank = GameSettings.settings.parsed_build_task_list[KitIndex].target_tower_rank;
            foreach (XmlBuildPlaceKitTower xmlTower in GameSettings.settings.parsed_build_task_list[KitIndex].target_tower_list)
            {
                this._expectedTowerList.Add(xmlTower.title);
            }
        }
        else
        {
            // Without a task the expected list stays empty, so isExpectedTowerBuilt always returns
            // false for this place.
            _expectedTowerRank = int.MaxValue;
        }
	}
	
	public override void WakeUp_DontCallMeManually ()
	{
        // The tile is cached at wake time. Event handlers compare tower tiles against it to ignore
        // towers built elsewhere.
        this._cachedTile = Map.Tiles[myTransform];
        this._expectedTowerBuilt = false;
        // Evaluating once at wake picks up a tower that was already standing before the listeners
        // were attached.
        this.updateBuildState();
        
        EventManager.onTowerCreate += onTowerCreate;
        EventManager.onTowerDestroy += onTowerDestroy;
        EventManager.onTowerUpgradeRank += onTowerUpgradeRank;
		EventManager.GameUnpause += onGameUnpause;
	}

	public override void Hibernate_DontCallMeManually ()
	{
        this._expectedTowerBuilt = false;
        this._cachedTile = null;
        
        EventManager.onTowerCreate -= onTowerCreate;
        EventManager.onTowerDestroy -= onTowerDestroy;
        EventManager.onTowerUpgradeRank -= onTowerUpgradeRank;
		EventManager.GameUnpause -= onGameUnpause;
	}
	
	private void onGameUnpause ()
	{
		updateBuildState();
	}
	
	private void onTowerUpgradeRank (Container tower)
	{
		if (Map.Tiles[tower.myTransform] == _cachedTile) updateBuildState();
	}
	
	private void onTowerCreate (Container tower)
    {
        if (Map.Tiles[tower.myTransform] == _cachedTile) this.updateBuildState();
    }

    private void onTowerDestroy (Container tower)
    {
        if (Map.Tiles[tower.myTransform] == _cachedTile) this.updateBuildState();
    }
    
    /// <summary>
    /// Toggling only on a change keeps _builtCount balanced. Repeated events for the same tower
    /// never count it twice, and each increment is matched by a decrement when the tower stops
    /// qualifying.
    /// </summary>
    private void updateBuildState ()
    {
        if (_expectedTowerBuilt != isExpectedTowerBuilt())
        {
            _expectedTowerBuilt = !_expectedTowerBuilt;
            if (_expectedTowerBuilt) 
            {
                _builtCount++;
                raiseBuildTower();
            }
            else  
            {
                _builtCount--;
                raiseDestroyTower();
            }
        }
    }
    
    private void raiseBuildTower ()
    {
        if (EventManager.ExpectedTowerBuildOnPlace != null) EventManager.ExpectedTowerBuildOnPlace(parentContainer);
    }
    
    private void raiseDestroyTower ()
    {
        if (EventManager.ExpectedTowerDestroyOnPlace != null) EventManager.ExpectedTowerDestroyOnPlace(parentContainer);
    }

    private bool isExpectedTowerBuilt ()
    {
        Container container = this._cachedTile.Unit;
        // A unit qualifies only if it has both Shoot and Tower parts, its rank is at least the
        // expected rank, and its unit type is in the expected list.
        if (container != null && container.Shoot != null && container.Tower != null && container.Shoot.Rank >= this._expectedTowerRank)
        {
            foreach (XmlTagsUnitType type in this._expectedTowerList)
            {
                if (container.Shoot.UnitType == type)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
