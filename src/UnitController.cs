/*
 * Manages an enemy unit's life in the pool. Waking registers it in a shared list and counter,
 * announces it and starts a movement sound chosen by unit type. Hibernating undoes these and then
 * reports either arrival at the rally cell or a kill. setRank loads the score, tech and money
 * rewards for the rank and pushes the rank to the gun, health and movement parts. Kills may drop a
 * tech box, governed by a per-type chance plus static counters, shared by all units, that force a
 * drop after enough kills without one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitController : ContainerComponent
{
	public GameObject techBoxPrefab;
	public GameObject techBoxIPhonePrefab;
	protected float scoresAmount;
	protected float minTechAmount, maxTechAmount;
	protected float minMoneyAmount, maxMoneyAmount;
	
	protected XmlTagsUnitType unitType = XmlTagsUnitType.trike;
	protected int rank = 0;
	
	/// <summary>
	/// Indexed by (int)XmlTagsUnitType, so the enum values must run from 0 to the count minus one.
	/// </summary>
	protected static float[] chances;
	protected static int chanceRegularLimit = 0;
	protected static int[] chanceUnitLimits;
	protected static int chanceRegularCounter = 0;
	protected static int[] chanceUnitCounters;
	
	public static List<Container> unitList = new List<Container> ();
	public static int UnitCount { get; set; }

	private static bool isStaticValid = false;

	public override void Init_DontCallMeManually ()
	{
		init ();
		if (Debug.isDebugBuild) {
			gameObject.AddComponent <DebugUnitCollider> ();
		}
	}
	
	public override void WakeUp_DontCallMeManually ()
	{
		// Rewards stay zero until setRank is called, so getCost and the averages return 0 for an
		// unranked unit.
		scoresAmount = 0.0f;
		minTechAmount = 0.0f;
		maxTechAmount = 0.0f;
		
		minMoneyAmount = 0.0f;
		maxMoneyAmount = 0.0f;
		
		unitList.Add (parentContainer);
		++UnitCount;
		rank = 0;
		if (EventManager.onUnitCreate != null) {
			EventManager.onUnitCreate (parentContainer);
		}
		
		switch (unitType) {
		case XmlTagsUnitType.hover:
			SoundManager.instance.stackedFx.Play (SoundTrack.airbag_vehicle);
			break;
		case XmlTagsUnitType.tank:
		case XmlTagsUnitType.kate:
		case XmlTagsUnitType.digger:
			SoundManager.instance.stackedFx.Play (SoundTrack.track_vehicle);
			break;
		case XmlTagsUnitType.BMP:
		case XmlTagsUnitType.transport:
			SoundManager.instance.stackedFx.Play (SoundTrack.large_vehicle);
			break;
		default:
			SoundManager.instance.stackedFx.Play (SoundTrack.light_vehicle);
			break;
		}
	}
	
	public override void Hibernate_DontCallMeManually ()
	{
		unitList.Remove (parentContainer);
		--UnitCount;
		switch (unitType) {
		case XmlTagsUnitType.hover:
			SoundManager.instance.stackedFx.Stop (SoundTrack.airbag_vehicle);
			break;
		case XmlTagsUnitType.tank:
		case XmlTagsUnitType.kate:
		case XmlTagsUnitType.digger:
			SoundManager.instance.stackedFx.Stop (SoundTrack.track_vehicle);
			break;
		case XmlTagsUnitType.BMP:
		case XmlTagsUnitType.transport:
			SoundManager.instance.stackedFx.Stop (SoundTrack.large_vehicle);
			break;
		default:
			SoundManager.instance.stackedFx.Stop (SoundTrack.light_vehicle);
			break;
		}
		if (EventManager.onUnitDestroy != null) {
			EventManager.onUnitDestroy (parentContainer);
		}
		
		// A unit hibernated on the rally cell reached the base rather than dying, so its death
		// effects are suppressed and no kill, drop or achievement is processed.
		if (new Cell (myTransform) == Map.RallyCell) {
			DeathEffectSpawner[] spawners = parentContainer.myGameObject.GetComponentsInChildren<DeathEffectSpawner> (true);
			foreach(DeathEffectSpawner spawner in spawners) {
				spawner.SpawnEnabled = false;
			}
			
			if (EventManager.onUnitEnterBase != null) {
				EventManager.onUnitEnterBase (parentContainer);
			}
		} else {
			if (EventManager.onUnitKill != null) {
				EventManager.onUnitKill (parentContainer);
			}
			
			if (dropTechBox ()) {
				if (EventManager.onUnitDropTechBox != null) {
					EventManager.onUnitDropTechBox (parentContainer);
				}
			}
			checkAchievements ();
		}
	}

	private void checkAchievements ()
	{

		GamePlay.GameAchievements.Check (AchievementType.TrikeKilled);
		GamePlay.GameAchievements.Check (AchievementType.BuggyKilled);
		GamePlay.GameAchievements.Check (AchievementType.BMPKilled);
		GamePlay.GameAchievements.Check (AchievementType.TransporterKilled);
		GamePlay.GameAchievements.Check (AchievementType.TankKilled);
		GamePlay.GameAchievements.Check (AchievementType.HoverKilled);
		GamePlay.GameAchievements.Check (AchievementType.KateKilled);
		GamePlay.GameAchievements.Check (AchievementType.MaxRankKilled);
	}
	
	private static void staticInit ()
	{
		// Runs once per process; the chance tables are not rebuilt if the settings change later.
		if (!isStaticValid) {
			initChances ();
			isStaticValid = true;
		}
	}
	
	private void init ()
	{
		staticInit ();
		// Without a Shoot component the type stays at the trike default.
		if (parentContainer.Shoot != null) {
			unitType = parentContainer.Shoot.UnitType;
		}
	}
	
	public int getRank ()
	{
		return rank;
	}
	
	public void setRank (int rank)
	{
		// Out-of-range ranks are ignored, leaving the previous rank and rewards in place.
		if (rank < GameSettings.settings.parsed_unit_list [unitType].minKit || rank > GameSettings.settings.parsed_unit_list [unitType].maxKit) {
			return;
		}
		this.rank = rank;
		
		scoresAmount = GameSettings.settings.parsed_unit_list [unitType].parsed_kit_list [rank].score;
		// Tech and money entries are keyed relative to the wave's initial unit level, e.g. rank 3
		// with initUnitLevel 2 reads entry 2. Score uses the rank directly.
		minTechAmount = GameSettings.settings.parsed_unit_list [unitType].parsed_kit_list [rank - UnitsWave.initUnitLevel + 1].mintech;
		maxTechAmount = GameSettings.settings.parsed_unit_list [unitType].parsed_kit_list [rank - UnitsWave.initUnitLevel + 1].maxtech;
		minMoneyAmount = GameSettings.settings.parsed_unit_list [unitType].parsed_kit_list [rank - UnitsWave.initUnitLevel + 1].minmoney;
		maxMoneyAmount = GameSettings.settings.parsed_unit_list [unitType].parsed_kit_list [rank - UnitsWave.initUnitLevel + 1].maxmoney;
		
		if (parentContainer.Shoot != null) {
			parentContainer.Shoot.SetGunKit (rank);
		}
		if (parentContainer.HP != null) {
			parentContainer.HP.setKit (rank);
		}
		if (parentContainer.Move != null) {
			parentContainer.Move.SetTimePerCell (rank);
		}
	}
	
	public float getScores ()
	{
		return scoresAmount;
	}
	
	public float getCost ()
	{
		// Random.Range with float arguments includes both bounds.
		return Random.Range (minMoneyAmount, maxMoneyAmount);
	}
	
	public float getCostAverage ()
	{
		return (minMoneyAmount + maxMoneyAmount) * 0.5f;
	}
	
	public float getTechAverage ()
	{
		return (minTechAmount + maxTechAmount) * 0.5f;
	}
	
	protected static void initChances ()
	{
		XmlTagsUnitType[] types = (XmlTagsUnitType[])System.Enum.GetValues(typeof (XmlTagsUnitType));
		chances = new float[types.Length];
		chanceUnitLimits = new int[types.Length];
		chanceUnitCounters = new int[types.Length];
		XmlUnit unit;
		for (int i = 0; i < types.Length; ++i) {
			if (GameSettings.settings.parsed_unit_list.TryGetValue (types[i], out unit)) {
				chances [i] = unit.tech_chance;
				chanceUnitLimits [i] = (int)unit.tech_limit;
			}
			else {
				chances [i] = 0;
				chanceUnitLimits [i] = 0;
			}
			chanceUnitCounters [i] = 0;
		}
		chanceRegularLimit = (int)GameSettings.settings.system.tech_limit;
		chanceRegularCounter = 0;
	}
	
	protected bool dropTechBox ()
	{
		// The prefab check comes first, so without a prefab the drop counters do not advance.
		if (techBoxPrefab != null && canDrop ()) {
			Container loot = ObjectPool.Get (Main.IsLightweightVersion ? techBoxIPhonePrefab : techBoxPrefab);
			loot.WakeUp (myTransform.position);
			TechBox techBox = loot.myGameObject.GetComponent <TechBox> ();
			// The cast truncates, e.g. bounds 5 and 10 give 5 to 9, except when the draw is
			// exactly 10.
			int amount = (int)UnityEngine.Random.Range (minTechAmount, maxTechAmount);
			techBox.setAmount (amount);
			if (GamePlay.GameTutorial != null) {
				GamePlay.GameTutorial.ShowTutorial (TutorialEvents.FirstTechBox, loot, Vector3.zero, 1);
			}
			return true;
		}
		return false;
	}
	
	protected bool canDrop ()
	{
		bool result = false;
		int unitTypeID = (int)unitType;
		// A drop happens on a chance roll, when this type's counter reaches its limit, or when the
		// global counter reaches its limit. E.g. with chance 0 and a type limit of 3, three kills
		// raise the counter to 3 and the fourth drops. A limit of 0 makes every check pass.
		if (Random.value <= chances [unitTypeID]
			|| chanceUnitCounters [unitTypeID] >= chanceUnitLimits [unitTypeID]
			|| chanceRegularCounter >= chanceRegularLimit) {
			// A drop resets every type's counter, not only this type's.
			for (int i = 0; i < chanceUnitCounters.Length; ++i) {
				chanceUnitCounters [i] = 0;
			}
			chanceRegularCounter = 0;
			result = true;
		} else {
			++chanceUnitCounters [unitTypeID];
			++chanceRegularCounter;
			result = false;
		}
		return result;
	}
}
