/*
 * Holds the game's global events as public static delegate fields that any code can subscribe to
 * or raise directly, grouped by the handler type each carries. Because the fields are static,
 * subscriptions outlive the objects that made them until reset nulls them. A field is null
 * whenever nothing is subscribed, so code raising an event has to check for null before invoking
 * it.
 */
using UnityEngine;

public class EventManager {
	/// <summary>
	/// Static delegate fields default to null, so this explicit initializer changes nothing
	/// compared with the fields below it.
	/// </summary>
	public static ContainerEventHandler onTowerCreate = null;
	public static ContainerEventHandler onTowerDestroy;
	public static ContainerEventHandler onTowerSell;
	public static ContainerEventHandler onTowerUpgradeTier;
	public static ContainerEventHandler onTowerUpgradeRank;
	public static ContainerEventHandler onUnitCreate;
	public static ContainerEventHandler onUnitDestroy;
	public static ContainerEventHandler onUnitEnterBase;
	public static ContainerEventHandler onUnitKill;
    public static ContainerEventHandler onUnitDropTechBox;
    /// <summary>
    /// reset leaves this field alone, so handlers added here survive a reset.
    /// </summary>
    public static VoidEventHandler onMainDestructableObjectDied;
	public static VoidEventHandler onWin;
	public static VoidEventHandler onLoose;
	public static NumberEventHandler onMoneyChange;
	public static NumberEventHandler onTechChange;
	public static NumberEventHandler onSkillPointsChange;
	/// <summary>
	/// Also skipped by reset, so its subscribers stay across resets.
	/// </summary>
	public static VoidEventHandler onDifficultChanged;
	public static TransformEventHandler onTilePrioritySet;
	public static TransformEventHandler onTilePriorityRemoved;
	public static VoidEventHandler onGameStateChanged;
	public static VoidEventHandler UpdateMissionTaskIndicator;
	public static VoidEventHandler PersistSlotCleared;
	public static VoidEventHandler onWaveStart;
	public static VoidEventHandler onWaveEnd;
	public static VoidEventHandler onSpawnUnit;
	public static VoidEventHandler CurrentMissionIndexChanged;
	public static VoidEventHandler skillLevelChanged;
	public static VoidEventHandler ChangeSkillLevelButtonPressed;
	public static VoidEventHandler onBeforeSave;
	public static VoidEventHandler onAfterSave;
	public static VoidEventHandler onBeforeLoad;
	public static VoidEventHandler onAfterLoad;
    public static VoidEventHandler onMapLoadFinished;
    public static VoidEventHandler onInitialRotationFinished;
    public static VoidEventHandler onDestroyLoadedLevelTextBox;
	public static VoidEventHandler onBeforeLevelLoading;
	public static VoidEventHandler onHUDWakedUp;
	public static VoidEventHandler onSceneLoadFinished;
	public static NumberEventHandler onGameTick;
	public static VoidEventHandler onSettingsLoaded;
	public static VoidEventHandler RallyPointPressed;
	public static VoidEventHandler RallyPointReleased;
	public static BoolEventHandler onMapSelectionRefresh;
	public static VoidEventHandler FrenzyStarted;
	public static VoidEventHandler FrenzyEnded;
	/// <summary>
	/// reset clears neither of the two skill-description handlers.
	/// </summary>
	public static SkillTitleEventHandler ShowSkillDescription;
	public static SkillTitleEventHandler HideSkillDescription;
	public static VoidEventHandler GameProgressGathered;
	public static VoidEventHandler GamePlayInitialized;
	public static VoidEventHandler GuiInitialized;
	public static VoidEventHandler GamePause;
	public static VoidEventHandler GameUnpause;

	public static ContainerEventHandler ExpectedTowerBuildOnPlace;
	public static ContainerEventHandler ExpectedTowerDestroyOnPlace;
	public static VoidEventHandler InvalidateRadarPower;
	/// <summary>
	/// reset clears neither of the two game-description handlers.
	/// </summary>
	public static NumberEventHandler ShowGameDescription;
	public static VoidEventHandler HideGameDescription;
	public static VoidEventHandler DonationSucceed;
	public static VoidEventHandler OnGateDestroyed;
	public static VoidEventHandler OnRestoreGate;
	public static VoidEventHandler GateRestoreCountUpdated;
    public static VoidEventHandler OnGateWakeUp;
    public static VoidEventHandler OnCrosshairsCountChanged;
    /// <summary>
    /// OnCrosshairRemoved is absent from reset, unlike OnCrosshairsCountChanged above it.
    /// </summary>
    public static VoidEventHandler OnCrosshairRemoved;
    public static VoidEventHandler onMenuEndMission;


    /// <summary>
    /// Sets handlers to null, dropping all subscribers each one held, so subscribers must register
    /// again after a call. Seven handlers are not in this list and keep their subscribers:
    /// onMainDestructableObjectDied, onDifficultChanged, ShowSkillDescription,
    /// HideSkillDescription, ShowGameDescription, HideGameDescription and OnCrosshairRemoved. A
    /// handler added to the fields above stays subscribed across resets unless a line is added
    /// here.
    /// </summary>
    public static void reset () {
		// Assigning null discards the whole invocation list at once, including anonymous handlers
		// that could not be removed with -= because no reference to them was kept.
		onTowerCreate = null;
		onTowerDestroy = null;
		onTowerSell = null;
		onTowerUpgradeTier = null;
		onTowerUpgradeRank = null;
		onUnitCreate = null;
		onUnitDestroy = null;
		onUnitEnterBase = null;
		onUnitKill = null;
        onUnitDropTechBox = null;
		onWin = null;
		onLoose = null;
		onMoneyChange = null;
		onTechChange = null;
		onTilePrioritySet = null;
		onTilePriorityRemoved = null;
		onSkillPointsChange = null;
		onGameStateChanged = null;
		UpdateMissionTaskIndicator = null;
		onWaveStart = null;
		onWaveEnd = null;
		onSpawnUnit = null;
		CurrentMissionIndexChanged = null;
		skillLevelChanged = null;
		onBeforeSave = null;
		onAfterSave = null;
		onBeforeLoad = null;
		onAfterLoad = null;
        onMapLoadFinished = null;
        onInitialRotationFinished = null;
        onDestroyLoadedLevelTextBox = null;
		onBeforeLevelLoading = null;
		onHUDWakedUp = null;
		onSceneLoadFinished = null;
		onGameTick = null;
		onSettingsLoaded = null;
		ChangeSkillLevelButtonPressed = null;
        RallyPointPressed = null;
        RallyPointReleased = null;
        FrenzyStarted = null;
        FrenzyEnded = null;

		// The order of these assignments has no effect, since each line only drops the subscribers
		// of one field.
		GameProgressGathered = null;
		GamePlayInitialized = null;
		GuiInitialized = null;
		GamePause = null;
		GameUnpause = null;

		ExpectedTowerBuildOnPlace = null;
		ExpectedTowerDestroyOnPlace = null;
		InvalidateRadarPower = null;
		OnRestoreGate = null;
		DonationSucceed = null;
		onMapSelectionRefresh = null;
		OnGateDestroyed = null;
        OnGateWakeUp = null;
        GateRestoreCountUpdated = null;
        PersistSlotCleared = null;
        OnCrosshairsCountChanged = null;
        onMenuEndMission = null;
    }
}
