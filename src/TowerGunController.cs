/*
 * Shooter for placed towers. Wake-up blocks the tower's tile for pathing and creates a ranking. It
 * then applies the current kit's stats and coverage, registers the tower on its covered tiles and
 * follows radar power on its own tile; hibernate undoes these. Targets are picked from the covered
 * cells by a chain of filters: enemy status, crosshair, lowest ShooterPriority and shortest
 * distance to base. Update keeps an upgrade or promote sign in step with money and tech. The
 * damage bonus adds up flat factors and then scales them by the planet difficulty bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TowerGunController : Shooter
{
	public GameObject chevronPrefab = null;
	public GameObject upgradeSignPrefab;
	public GameObject unavailableUpgradeSignPrefab;
	public Vector3 upgradeSignAnchorOffset = Vector3.zero;
	Container chevron;
	Container upgradeSign;
	/// <summary>
	/// Records which sign variant is shown; starting true means the first unaffordable check swaps
	/// in the unavailable prefab.
	/// </summary>
	private bool _isAvailableSign = true;

	public GameObject PowerIndicatorPrefab;
	public Container powerIndicator;

	TurretRanking ranking;
	/// <summary>
	/// Skill radius bonus, gathered once in Init and added to each kit's radius in SetGunKit.
	/// </summary>
	float additiveRadius = 0;
	private float usedSkillPointsBonus = 0;
	private float planetDifficultyBonus = 0;
	private XmlPlanetBonus _planetBonus;
	/// <summary>
	/// True while this tower's type is registered on the tiles in searchCells, so SetGunKit can
	/// unregister and re-register around a coverage rebuild.
	/// </summary>
	private bool comboTilesSet;

	private Tile myTile;
	public Tile MyTile
	{
		get
		{
			return myTile;
		}
	}

	public override void Init_DontCallMeManually ()
	{
		additiveRadius += GamePlay.SkillManager.GetSkillBonusRadiusFactor(UnitType);
		base.Init_DontCallMeManually ();
	}

	public override void WakeUp_DontCallMeManually ()
	{
		base.WakeUp_DontCallMeManually ();

		// (Logic) Close the way!
		myTile = Map.Tiles[myTransform.position];
		Map.Tiles[myTransform.position].Movable = false;
		Pathing.refreshWaveMaps();
		// (/Logic)

		ranking = new TurretRanking(this);
		SetGunKit(ranking.CurrentKit);
		showChevron();

		usedSkillPointsBonus = GamePlay.SkillManager.GetUsedSkillPointsBonus();
		// First throws if settings lack an entry for the current difficulty or planet, while the
		// planet bonus below uses FirstOrDefault and may be null.
		planetDifficultyBonus = GameSettings.settings.difficulty_list.First(x => x.value == GamePlay.SelectedDifficult).planet_difficulty_list.First(x => x.planet == GamePlay.PlanetType).damage_bonus;

		_planetBonus = GameSettings.settings.system.planetbonus_list.FirstOrDefault(x => x.planet == GamePlay.PlanetType);

		// At first wake comboTilesSet is still false, so SetGunKit above did not register the
		// tiles and this call does it once.
		SetComboTiles();
		
		myTile.RadarPowerChange += onRadarPowerChange;
		updatePowerIndicator();

		GamePlay.GameAchievements.Check(AchievementType.AllTowers);
	}

	/// <summary>
	/// Each covered tile records this tower's unit type; RemoveComboTiles must see the same
	/// searchCells to undo it.
	/// </summary>
	public void SetComboTiles()
	{
		// Combotower hack
		for (int i = 0; i < searchCells.Length; i++)
		{
			Tile tile = Map.Tiles[searchCells[i]];

			tile.AddSearchingTower(UnitType);
		}
		comboTilesSet = true;
	}

	public override Cell[] DefaultCoverage
	{
		get{
			// Coverage is built lazily when it is asked for before wake-up.
			if (searchCells == null)
			{
				setupSearchCells();
				TranslateSearchCellsToFixed();
			}
			return searchCells;
		}
	}

	public override void Hibernate_DontCallMeManually()
	{
		myTile.RadarPowerChange -= onRadarPowerChange;
		hidePowerIndicator();

		if (gameObject != null)
		{
			iTween.Stop(gameObject);
		}
		hideRangeMarker();
		hideUpgradeSign();
		hideChevron();
		hidePowerIndicator();
		// (Logic) Open the way!
		Map.Tiles[myTransform.position].Movable = true;
		Pathing.refreshWaveMaps();
		// (/Logic)

		RemoveComboTiles();
		
		base.Hibernate_DontCallMeManually ();
	}
	
	void RemoveComboTiles()
	{
		foreach (Cell cell in searchCells)
		{
			Map.Tiles[cell].RemoveSearchingTower(UnitType);
		}
		comboTilesSet = false;
	}

	/// <summary>
	/// Turns relative offsets into absolute cells by adding the tower's cell, then drops any that
	/// land on Cell.zero: one pass counts the survivors and the next copies them into a smaller
	/// array. Example: a tower at (3,4) with offset (-3,-4) lands on (0,0) and is dropped.
	/// </summary>
	protected virtual void TranslateSearchCellsToFixed()
	{
		Cell[] tempCoverage = new Cell[searchCells.Length];

		int j=0;
		Cell myCell = new Cell(myTransform);
		for (int i = 0; i < searchCells.Length; i++)
		{
			Cell newPosition = searchCells[i] + myCell;

			tempCoverage[i] = newPosition;
			if (newPosition != Cell.zero) j++;
		}

		searchCells = new Cell[j];

		int k = 0;
		for (int i = 0; i < tempCoverage.Length; i++)
		{
			if (tempCoverage[i] != Cell.zero)
			{
				searchCells[k] = tempCoverage[i];
				k++;
			}
		}
	}

	protected override float getDamageBonus()
	{
		float initialBonusFactor = skillBonusDamageFactor + damageBonus + buffBaseFactor + frenzyDamageFactor + usedSkillPointsBonus;

		// Equals (1 + a)(1 + p) - 1; e.g. flat factors 0.2 and planet bonus 0.5 give 0.2 + 0.5 +
		// 0.1 = 0.8.
		float totalBonus = initialBonusFactor + planetDifficultyBonus + initialBonusFactor * planetDifficultyBonus;

		return totalBonus;
	}

	protected override Container searchTarget()
	{
		// Not return null if not active!
		// Wait a minute but not active tower is postbuilding tower. If you return null the result will be global empty case.
		if (parentContainer.Tower != null && !parentContainer.Tower.IsTowerActive || !MyTile.HasRadarPower)
		{
			return null;
		}

		if (searchCells == null)
		{
			return null;
		}

		List<ShooterTarget> targets = new List<ShooterTarget>();
		
		// Do I even need to calculate distance?
		foreach (Cell cell in searchCells)
		{
			Tile tile = Map.Tiles[cell];
			Container unit = tile.Unit;
			TilePriority priority = tile.Priority;

			// Empty tiles, units without HP and dead units are skipped.
			if( unit == null || unit.HP == null || !unit.alive )
			{
				continue;
			}

			// shoot only at different statuses
			if( unit.FriendlyStatus == parentContainer.FriendlyStatus )
			{
				continue;
			}

			targets.Add( new ShooterTarget( unit, priority ) );
		}

		IEnumerable<ShooterTarget> filteredTargets = targets;

		// ONLY ONE ENEMY, RETURN IT!
		if (filteredTargets.Count() == 1)
		{
			return filteredTargets.First().Unit;
		}
		// NO ENEMIES, RETURN NULL!
		else if (!filteredTargets.Any())
		{
			return null;
		}

		// HARDCODE!!! Choose crosshair first, cause crosshair
		// has shity tiles, but have shielded units as targets.
		var hasCrosshairs = filteredTargets.Where( x => x.Unit.HP.Crosshair != null );
		if( hasCrosshairs.Any() )
		{
			filteredTargets = hasCrosshairs;
		}

		// ONLY ONE ENEMY, RETURN IT!
		if ( filteredTargets.Count() == 1 )
		{
			return filteredTargets.First().Unit;
		}
		// NO ENEMIES, RETURN NULL!
		else if (!filteredTargets.Any())
		{
			return null;
		}

		// (Logic) find by priority
		filteredTargets = ( from x in filteredTargets group x by x.Unit.HP.ShooterPriority into g orderby g.Key select g ).First();

		// ONLY ONE ENEMY, RETURN IT!
		if (filteredTargets.Count() == 1)
		{
			return filteredTargets.First().Unit;
		}
		// NO ENEMIES, RETURN NULL!
		else if (!filteredTargets.Any())
		{
			return null;
		}

		// (Logic) Go for the closest distance, but only if there any old creeps with move component.
		var closestTargets = from x in filteredTargets
											where x.Unit.Move != null
											orderby x.Unit.Move.DistanceToBase
											select x;

		if( closestTargets.Any() )
		{
			filteredTargets = closestTargets;
		}

		return filteredTargets.Any() ? filteredTargets.First().Unit : null;
	}

	public override float Experience
	{
		get
		{
			return ranking != null ? ranking.Experience : 0;
		}
		set
		{
			// The setter needs ranking, which exists only after wake-up.
			ranking.AddExp(value, true);
		}
	}

	public override int Rank
	{
		get
		{
			return ranking != null ? ranking.CurrentKit : 0;
		}
		set
		{
			ranking.PromoteFromRestore(value);
		}
	}

	public override void experienceIncrease(float _damage)
	{
		// XXX DOUBLE EXPERIENCE SHIT
		parentContainer.Tower.GainExperience(_damage);
		ranking.AddExp((int)_damage, false);
	}

	protected override void additionalUpdate()
	{
		
	}

	public override TurretRanking Ranking
	{
		get
		{
			return ranking;
		}
	}

	public override void SetGunKit(int kit)
	{
		var kitToChange = GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].parsed_kit_list[kit];

		// Radius plus bonus is truncated; e.g. 2.5 + 0.7 gives 3.
		coverageRadius = (int)(kitToChange.radius + additiveRadius);
		attackInterval = kitToChange.cooldown;
		effects = CastableEffect.deserialize(kitToChange.effect_list);
		damage = CastableEffect.getDamageAmount(effects);

		// The rank may change the radius, so coverage is built again, and the combo tiles of a
		// tower that has them move with it.
		bool comboTiles = comboTilesSet;
		// Tiles are unregistered before the coverage changes and registered again after it, so the
		// old radius leaves no stale entries.
		if (comboTiles) RemoveComboTiles();
		setupSearchCells();
		TranslateSearchCellsToFixed();
		if (comboTiles) SetComboTiles();

		showChevron();

		parentContainer.Tower.OnChangeRank(kit);
	}

	public void showChevron()
	{
		// Chevrons appear from kit 2 up, with frame CurrentKit - 2, so kit 2 shows frame 0.
		if (ranking != null && ranking.CurrentKit > 1)
		{
			if (chevron == null && chevronPrefab != null)
			{
				chevron = ObjectPool.Get(chevronPrefab);
				chevron.WakeUp(parentContainer.myTransform.position);
			}
			// A tower without a chevron prefab shows none.
			if (chevron != null)
			{
				ImageObjectAnimated imageObject = chevron.myGameObject.GetComponent<ImageObjectAnimated>();
				imageObject.anchor = parentContainer.myTransform;
				imageObject.SetFrame(ranking.CurrentKit - 2);
			}
		}
		else
		{
			hideChevron();
		}
	}

	public void hideChevron()
	{
		if (chevron != null)
		{
			chevron.ReturnToPool();
			chevron = null;
		}
	}

	public void showUpgradeSign()
	{
		if (upgradeSign == null && upgradeSignPrefab != null)
		{
			ShowSign(upgradeSignPrefab);

			SoundManager.instance.fx.Play(SoundTrack.upgrade_available);
		}
	}

	public void hideUpgradeSign()
	{
		if (upgradeSign != null)
		{
			upgradeSign.ReturnToPool();
			upgradeSign = null;
		}
	}

	public void showPromoteSign()
	{
		if (upgradeSign == null && upgradeSignPrefab != null)
		{
			ShowSign(upgradeSignPrefab);

			SoundManager.instance.fx.Play(SoundTrack.promote_available);
		}
	}

	void ShowSign(GameObject prefab)
	{
		upgradeSign = ObjectPool.Get(prefab);
		upgradeSign.WakeUp(myTransform.position);
		upgradeSign.ImageObject.anchor = myTransform;

		if (upgradeSignAnchorOffset != Vector3.zero)
		{
			// A set offset is added on top of the default half unit of height.
			upgradeSign.ImageObject.worldAnchorOffset = Vector3.up * 0.5f + upgradeSignAnchorOffset;
		}
		else
		{
			upgradeSign.ImageObject.worldAnchorOffset = Vector3.up * 0.5f;
		}
	}

	public void hidePromoteSign()
	{
		if (upgradeSign != null)
		{
			upgradeSign.ReturnToPool();
			upgradeSign = null;
		}
	}

	protected override void Update()
	{
		base.Update();

		// Affordability is checked only while some sign is showing.
		if (upgradeSign != null)
		{
			bool canUpgrade = false;

			// HARDCODE FOR RADAR UPGRADE
			bool isUpgrade = Rank == 3 && (UnitType == XmlTagsUnitType.radar
				|| UnitType == XmlTagsUnitType.spark
				|| UnitType == XmlTagsUnitType.diz
				|| UnitType == XmlTagsUnitType.rlauncher);

			if (isUpgrade)
			{
				int techNeeded = (int)GameSettings.settings.parsed_building_list[UnitType].upgrade_list[0].tech;
				int coinsNeeded = (int)GameSettings.settings.parsed_building_list[UnitType].upgrade_list[0].cost;

				canUpgrade = coinsNeeded <= GamePlay.Money && !(techNeeded > GamePlay.Tech);
			}
			else if( GameSettings.settings.parsed_building_list.ContainsKey( UnitType ) && GameSettings.settings.parsed_building_list[ UnitType ].parsed_kit_list.ContainsKey( Rank + 1 ) )
			{
				int coinsNeeded = (int) GameSettings.settings.parsed_building_list[UnitType].parsed_kit_list[Rank + 1].cost_promote;
				canUpgrade = coinsNeeded <= GamePlay.Money;
			}

			// The sign is rebuilt and the sound played only when affordability flips, not every
			// frame.
			if (_isAvailableSign != canUpgrade)
			{
				_isAvailableSign = canUpgrade;

				GameObject prefabToBuild = _isAvailableSign ? upgradeSignPrefab : unavailableUpgradeSignPrefab;

				if (upgradeSign != null)
				{
					upgradeSign.ReturnToPool();
					upgradeSign = null;
				}

				ShowSign(prefabToBuild);

				if (_isAvailableSign)
				{
					SoundTrack sound = isUpgrade ? SoundTrack.upgrade_available : SoundTrack.promote_available;
					SoundManager.instance.fx.Play(sound);
				}
			}
		}
	}

	protected override XmlPlanetBonus GetPlanetBonus()
	{
		return _planetBonus;
	}

	void onRadarPowerChange(bool value)
	{
		updatePowerIndicator();
	}

	void updatePowerIndicator()
	{
		// The indicator is shown while the tile lacks radar power and removed once it has power.
		if (myTile.HasRadarPower)
		{
			hidePowerIndicator();
		}
		else
		{
			showPowerIndicator();
		}
	}

	void showPowerIndicator()
	{
		// This is getting real slow, so we need to only do it if needed.
		if (PowerIndicatorPrefab != null && powerIndicator == null)
		{
			powerIndicator = ObjectPool.Get(PowerIndicatorPrefab);
			powerIndicator.WakeUp(myTransform.position);
			powerIndicator.ImageObject.anchor = myTransform;
		}
	}

	void hidePowerIndicator()
	{
		if (powerIndicator != null)
		{
			powerIndicator.ReturnToPool();
			powerIndicator = null;
		}
	}

	// !!! WARNING!!! HARDCODE!!!!
	private class ShooterTarget
	{
		public ShooterTarget( Container unit, TilePriority priority )
		{
			Unit = unit;
			Priority = priority;
		}

		public Container Unit{ get; private set; }
		public TilePriority Priority{ get; private set; }
	}
}
