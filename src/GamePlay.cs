using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's state: the slot's progress, skills, achievements and statistics, made once per
/// session, and the running mission's money, tech, lives and result. The values the slot keeps
/// are stored in Persist under the SavedParam of the same name. One GamePlay object sits in each
/// scene; on wake-up it brings the state up for that scene.
/// </summary>
public class GamePlay : MonoBehaviour
{
	public static GamePlay Instance { get; private set; }

	public static SkillManager SkillManager { get; private set; }
	public static GameProgress GameProgress { get; private set; }
	public static AchievementManager GameAchievements { get; private set; }
	public static Scores GameScores { get; private set; }
	public static VictoryTrigger VictoryTrigger { get; private set; }
	public static GameStatistics GameStatistics { get; private set; }

	/// <summary>
	/// The tutorial of this mission; null in a mission without one and in the menu.
	/// </summary>
	public static TutorialController GameTutorial { get; private set; }

	/// <summary>
	/// Set in the scene of a mission that teaches: the tutorial is woken with the mission.
	/// </summary>
	public GameObject TutorialPrefab;

	#region Mission state

	public static GameState State { get; private set; }
	public static GameState MenuGameState { get; set; }
	public static bool GameExitFromMenu { get; set; }
	public static bool IsScreenshotDelayTriggered { get; private set; }

	/// <summary>
	/// True unless the player chose to continue the saved mission.
	/// </summary>
	public static bool IsNewGame { get { return _isNewGame; } set { _isNewGame = value; } }
	private static bool _isNewGame = true;

	public static PlanetType PlanetType { get; set; }

	/// <summary>
	/// 1-based number of the mission on its planet, as LoadedLevelTextBox sets it.
	/// </summary>
	public static int MissionIndex { get; set; }

	public static int Money { get; private set; }
	public static int Lives { get; set; }

	public static int Tech
	{
		get { return _tech; }
		set
		{
			if (value > _tech) GameStatistics.DepositTech(value - _tech);
			_tech = value;
			if (EventManager.onTechChange != null)
				EventManager.onTechChange(_tech);
		}
	}
	private static int _tech;

	public static float PriceLimit { get { return GameSettings.settings.system.price_limit; } }
	public static float PriceGrowth { get { return GameSettings.settings.system.price_growth; } }

	/// <summary>
	/// Time scale to go back to when the pause ends.
	/// </summary>
	private static float _timeScaleBeforePause = 1f;

	/// <summary>
	/// Stars the player had before this mission, for the unlock report back in the menu.
	/// </summary>
	private static int _starsBeforeMission;

	/// <summary>
	/// The mission of this scene is on a planet not bought.
	/// </summary>
	private bool _missionRefused;

	#endregion

	#region Values kept in the slot

	public static PersistSlot Slot
	{
		get { return (PersistSlot)PlayerPrefs.GetInt(SavedParam.Slot.ToString(), 1); }
		set { PlayerPrefs.SetInt(SavedParam.Slot.ToString(), (int)value); }
	}

	/// <summary>
	/// The slot whose data the session objects hold; 0 before the first load.
	/// </summary>
	private static int _loadedSlot;

	public static DifficultyType SelectedDifficult
	{
		get { return (DifficultyType)Persist.GetValue<int>(SavedParam.Difficult.ToString()); }
		set
		{
			Persist.SetValue(SavedParam.Difficult.ToString(), (int)value);
			if (EventManager.onDifficultChanged != null)
				EventManager.onDifficultChanged();
		}
	}

	public static PlanetType LastSelectedPlanet
	{
		get { return (PlanetType)Persist.GetValue<int>(SavedParam.LastSelectedPlanet.ToString()); }
		set { Persist.SetValue(SavedParam.LastSelectedPlanet.ToString(), (int)value); }
	}

	public static PlanetType LastVisitedPlanet
	{
		get { return (PlanetType)Persist.GetValue<int>(SavedParam.LastVisitedPlanet.ToString()); }
		set { Persist.SetValue(SavedParam.LastVisitedPlanet.ToString(), (int)value); }
	}

	/// <summary>
	/// 0-based index of the last mission won.
	/// </summary>
	public static int LastPlayedMission
	{
		get { return Persist.GetValue<int>(SavedParam.LastPlayedMission.ToString()); }
		set { Persist.SetValue(SavedParam.LastPlayedMission.ToString(), value); }
	}

	public static int BoughtHammers
	{
		get { return Persist.GetValue<int>(SavedParam.BoughtHammers.ToString()); }
		set { Persist.SetValue(SavedParam.BoughtHammers.ToString(), value); }
	}

	/// <summary>
	/// Free gate restorations left; a new slot starts with Const.InitialRestoreGateCounter.
	/// </summary>
	public static int GateRestorationCount
	{
		get { return Persist.GetValue(SavedParam.RestoreGateCounter.ToString(), Const.InitialRestoreGateCounter); }
		set { Persist.SetValue(SavedParam.RestoreGateCounter.ToString(), value); }
	}

	#endregion

	void Awake()
	{
		Instance = this;

		if (SkillManager == null)
		{
			// Made once a session; their data is (re)read from the slot in LoadSlot.
			SkillManager = new SkillManager();
			GameProgress = new GameProgress();
			GameAchievements = new AchievementManager();
			GameScores = new Scores();
			VictoryTrigger = new VictoryTrigger();
			GameStatistics = new GameStatistics();
		}

		// EventManager.reset dropped every subscription when the level changed.
		SkillManager.Enable();
		GameAchievements.Enable();
		GameStatistics.Enable();
		EventManager.onBeforeSave += OnBeforeSave;
		EventManager.PersistSlotCleared += LoadSlot;

		if (_loadedSlot != (int)Slot)
		{
			LoadSlot();
		}
		else
		{
			LoadSkills();
		}

		if (Const.PlanetMissionDict.Values.Any(m => m.Any(x => x.SceneName == Application.loadedLevelName)))
		{
			StartMission();
		}
		else
		{
			State = GameState.Idle;
		}
	}

	/// <summary>
	/// The pool is ready only after every Awake, so the tutorial is taken here.
	/// </summary>
	void Start()
	{
		if (_missionRefused)
		{
			Main.LoadMenuLevel();
			return;
		}

		// Back in the menu from a won mission: the last mission of the game is congratulated,
		// another announces the content its stars opened.
		if (State == GameState.Idle && MenuGameState == GameState.Win)
		{
			MenuGameState = GameState.Idle;
			if (LastVisitedPlanet == PlanetType.Planet4Black && LastPlayedMission == Const.PlanetMissionDict[PlanetType.Planet4Black].Length - 1)
				myGUI.ShowMenu("MenuCongratulations");
			else if (GameProgress.CheckForUnlockedContent(_starsBeforeMission).Any())
				myGUI.Command(new Hashtable { { "ActivateMenu", "MenuContentUnlocked" }, { "LastStarsCount", _starsBeforeMission } });
		}

		GameTutorial = null;
		if (State == GameState.Game && TutorialPrefab != null)
		{
			Container tutorial = ObjectPool.Get(TutorialPrefab);
			tutorial.WakeUp();
			GameTutorial = tutorial.myGameObject.GetComponent<TutorialController>();
		}
	}

	void Update()
	{
		if (State == GameState.Game)
		{
			GameStatistics.missionStatistics.time += Time.deltaTime;
		}
	}

	/// <summary>
	/// Reads the active slot's progress, skills, achievements and statistics.
	/// </summary>
	private static void LoadSlot()
	{
		_loadedSlot = (int)Slot;
		GameProgress.LoadDataForSlots();
		GameAchievements.Load();
		GameStatistics.Load();
		LoadSkills();
	}

	/// <summary>
	/// Brings the skills back to what the slot keeps: skill points and levels. Skills changed
	/// since the last save are dropped.
	/// </summary>
	public static void LoadSkills()
	{
		if (Persist.HasKey(SavedParam.SkillPoints.ToString()))
		{
			SkillManager.SkillPoints = Persist.GetValue<int>(SavedParam.SkillPoints.ToString());
		}
		// SkillManager reads its levels from Persist on this event.
		if (EventManager.GamePlayInitialized != null)
			EventManager.GamePlayInitialized();
	}

	private static void OnBeforeSave()
	{
		Persist.SetValue(SavedParam.SkillPoints.ToString(), SkillManager.SkillPoints);
		// Only a mission in progress keeps its money, tech and lives, as Map.SaveMap keeps the map.
		if (State != GameState.Game) return;
		Persist.SetValue(SavedParam.Money.ToString(), Money);
		Persist.SetValue(SavedParam.Tech.ToString(), _tech);
		Persist.SetValue(SavedParam.Lives.ToString(), Lives);
	}

	#region Money, tech, lives

	/// <summary>
	/// The statistics are counted before onMoneyChange is raised: the money task of VictoryTrigger
	/// reads them in its handler.
	/// </summary>
	public static void DepositCash(int amount)
	{
		Money += amount;
		GameStatistics.DepositMoney(amount);
		if (EventManager.onMoneyChange != null)
			EventManager.onMoneyChange(amount);
	}

	/// <summary>
	/// Takes the amount if there is that much money; false otherwise.
	/// </summary>
	public static bool WithdrawCash(int amount)
	{
		if (amount > Money) return false;
		Money -= amount;
		if (EventManager.onMoneyChange != null)
			EventManager.onMoneyChange(-amount);
		return true;
	}

	public static void WithdrawTech(int amount)
	{
		Tech = _tech - amount;
	}

	/// <summary>
	/// One enemy reached the base; with no lives left the mission is lost.
	/// </summary>
	public static void DecreaseLives()
	{
		Lives--;
		myGUI.HUD.Lives = Lives;
		if (Lives <= 0)
		{
			Loose();
		}
	}

	private static void OnUnitKill(Container unit)
	{
		DepositCash((int)unit.Unit.getCost());
	}

	#endregion

	#region Pause

	public static void PauseGame()
	{
		if (Time.timeScale > 0)
		{
			_timeScaleBeforePause = Time.timeScale;
		}
		Time.timeScale = 0;
		GlobalStats.Log(FlurryEvents.Game_Pause);
		if (EventManager.GamePause != null)
			EventManager.GamePause();
	}

	public static void UnpauseGame()
	{
		Time.timeScale = _timeScaleBeforePause;
		GlobalStats.Log(FlurryEvents.Game_Unpause);
		if (EventManager.GameUnpause != null)
			EventManager.GameUnpause();
	}

	/// <summary>
	/// A fallen gate stops the game until it is restored (RallyPoint unpauses then) or the player
	/// leaves; its pause shows the restoration box instead of the level info.
	/// </summary>
	private static void OnGateDestroyed()
	{
		myGUI.ShowRestoreGateBox = true;
		PauseGame();
	}

	#endregion

	#region Mission start, win and loss

	/// <summary>
	/// Sets up the mission of this scene before the map loads: which mission it is, the purchase
	/// check, money, lives and tech (from the saved game when continuing), the win conditions, the
	/// statistics and scores, and the tutorial.
	/// </summary>
	private void StartMission()
	{
		string scene = Application.loadedLevelName;
		foreach (var pair in Const.PlanetMissionDict)
		{
			for (int i = 0; i < pair.Value.Length; i++)
			{
				if (pair.Value[i].SceneName != scene) continue;
				PlanetType = pair.Key;
				MissionIndex = i + 1;
				MenuMissionSelection.SetCurrentPlanetMissionIndex(pair.Key, i);
			}
		}

		// An unbought planet's mission does not run, however it was reached: Start sends the
		// player back to the menu.
		_missionRefused = !MenuMissionSelection.IsMissionPurchased(PlanetType, MissionIndex - 1);
		if (_missionRefused)
		{
			State = GameState.Idle;
			return;
		}

		bool continued = !IsNewGame && Persist.GetValue<string>(SavedParam.MapName.ToString()) == scene;
		Money = continued ? Persist.GetValue<int>(SavedParam.Money.ToString()) : (int)GameSettings.settings.system.starting_money;
		_tech = continued ? Persist.GetValue<int>(SavedParam.Tech.ToString()) : 0;
		Lives = continued ? Persist.GetValue<int>(SavedParam.Lives.ToString()) : GameSettings.settings.system.starting_lives;
		_starsBeforeMission = GameProgress.GetTotalStars();

		// Waves cleared is every mission's default task; the map adds its own.
		VictoryTrigger.Reset();
		VictoryTrigger.OnTrigger -= OnVictory;
		VictoryTrigger.OnTrigger += OnVictory;
		VictoryTrigger.Add(VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled);

		TowerCost.ClearTowerCounter();
		// The last scene's units and towers were never hibernated.
		UnitController.UnitCount = 0;
		UnitController.unitList.Clear();
		TowerController.towerList.Clear();
		GameStatistics.missionStatistics.Clear();
		GameScores.disable();
		GameScores.reset();
		GameScores.enable();
		EventManager.onUnitKill += OnUnitKill;
		EventManager.OnGateDestroyed += OnGateDestroyed;

		_timeScaleBeforePause = 1f;
		State = GameState.Game;

		LogMission(FlurryEvents.Game_Start);
	}

	/// <summary>
	/// 0 to 3 stars for the mission just ended: none for a loss; for a win, three with every life
	/// kept, two with at least half, one otherwise.
	/// </summary>
	public static int CalculateStars()
	{
		if (State != GameState.Win) return 0;
		int startingLives = GameSettings.settings.system.starting_lives;
		if (Lives >= startingLives) return 3;
		if (Lives * 2 >= startingLives) return 2;
		return 1;
	}

	/// <summary>
	/// The task is met: the result is kept in the slot, the new stars become skill points, the
	/// saved mission is dropped so Play does not offer it again, and the end menu shows. Taken at the
	/// frame's end, once the last unit's destroy has counted its points, its entry and its life.
	/// </summary>
	private static void OnVictory(VictoryTrigger.VictoryTriggerTypes trigger)
	{
		Instance.StartCoroutine(Win());
	}

	private static IEnumerator Win()
	{
		yield return new WaitForEndOfFrame();
		if (State != GameState.Game) yield break;
		State = GameState.Win;

		GameProgress.SetValue(PlanetType, MissionIndex, SelectedDifficult, GameScores.getTotalScores(), CalculateStars());
		int newStars = GameProgress.GetTotalStars() - _starsBeforeMission;
		if (newStars > 0)
		{
			SkillManager.DepositSkillPoints(newStars);
		}
		GameProgress.Save();

		LastVisitedPlanet = PlanetType;
		LastPlayedMission = MissionIndex - 1;
		Persist.DeleteKey(SavedParam.MapName.ToString());

		GameAchievements.Check(AchievementType.GreenPlanetCompleted);
		GameAchievements.Check(AchievementType.RedPlanetCompleted);
		GameAchievements.Check(AchievementType.BrownPlanetCompleted);
		GameAchievements.Check(AchievementType.GreenPlanetCompletedGold);
		GameAchievements.Check(AchievementType.RedPlanetCompletedGold);
		GameAchievements.Check(AchievementType.BrownPlanetCompletedGold);
		GameAchievements.Check(AchievementType.BlackPlanetCompletedGold);
		GameAchievements.Check(AchievementType.AllTowers);
		GameAchievements.Check(AchievementType.MissionMoney);
		GameAchievements.Check(AchievementType.MissionTime);

		LogMission(FlurryEvents.Game_Win);
		SoundManager.instance.speech.Play(SoundTrack.GameState_Win);

		Persist.Save();
		EndMission(EventManager.onWin);
	}

	/// <summary>
	/// No lives left: the mission is lost, the saved mission is dropped and the end menu shows.
	/// </summary>
	private static void Loose()
	{
		if (State != GameState.Game) return;
		State = GameState.Loose;

		GameAchievements.Check(AchievementType.BlackPlanetFailed);
		LogMission(FlurryEvents.Game_Lose);
		SoundManager.instance.speech.Play(SoundTrack.GameState_Lose);
		Persist.DeleteKey(SavedParam.MapName.ToString());

		EndMission(EventManager.onLoose);
	}

	/// <summary>
	/// The mission is over, so Retry or Continue starts the next one afresh, not from the save.
	/// </summary>
	private static void EndMission(VoidEventHandler result)
	{
		IsNewGame = true;
		GameScores.disable();
		if (result != null)
			result();
		myGUI.ShowMenu("MenuEndMission");
	}

	private static void LogMission(FlurryEvents flurryEvent)
	{
		GlobalStats.Log(flurryEvent,
			"Planet", PlanetType.ToString(),
			"Difficulty", SelectedDifficult.ToString(),
			"Level", MissionIndex.ToString(CultureInfo.InvariantCulture));
	}

	#endregion

	#region Menu-side calls

	/// <summary>
	/// After the skill tree is closed with Done.
	/// </summary>
	public static void CheckSkillAchievements()
	{
		GameAchievements.Check(AchievementType.MaxBaseRadarSkill);
		GameAchievements.Check(AchievementType.MaxSkillBranch);
	}

	/// <summary>
	/// A donation went through: it is counted under Const.DonateKey for its button and pays its
	/// reward in stars (hammers, which open planets) and skill points.
	/// </summary>
	public static void OnDonatePassed(StoreProducts product)
	{
		string key = Const.DonateKey + product;
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
		BoughtHammers += Const.HammersPurchaseCount;
		SkillManager.DepositSkillPoints(Const.SkillpointsPurchaseCount);
		Persist.Save();
		if (EventManager.DonationSucceed != null)
			EventManager.DonationSucceed();
	}

	/// <summary>
	/// Bought restorations join the free ones.
	/// </summary>
	public static void GateRestorationBought()
	{
		GateRestorationCount += Const.PurchaseRestoreGateCount;
		Persist.Save();
		if (EventManager.GateRestoreCountUpdated != null)
			EventManager.GateRestoreCountUpdated();
	}

	#endregion
}
