using UnityEngine;

/// <summary>
/// The start of every scene: settings, music and saving on focus loss; and, for the whole game,
/// the build flags and the level loading.
/// </summary>
public class Main : MonoBehaviour
{
	/// <summary>
	/// The build flags come from Const; the Debug* switches apply only to debug builds, so a release
	/// player is what Const.Build names.
	/// </summary>
	public static readonly bool IsIphoneVersion = Const.Build == BuildType.IPhone || (Debug.isDebugBuild && Const.DebugIPhoneVersion);
	public static readonly bool IsLightweightVersion = Debug.isDebugBuild && Const.DebugLiteVersion;
	public static readonly bool IsPaidVersion = Debug.isDebugBuild && Const.DebugPaidVersion;

	private static Main _instance;

	/// <summary>
	/// The frame around the map of a mission scene; its renderer shows whether a tile is free.
	/// </summary>
	[SerializeField]
	private GameObject _mapFrame;

	public static GameObject MapFrame
	{
		get { return _instance._mapFrame; }
	}

	void Awake()
	{
		_instance = this;
		GameSettings.initialize(this);
	}

	void Start()
	{
		SoundManager.instance.background.Play(Application.loadedLevel == 0 ? SoundTrack.BackgroundMainMenu : SoundTrack.BackgroundMission);
	}

	/// <summary>
	/// Leaving the game or going to the background saves, unless the debug switch says not to.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused && !Const.DebugDisableSaveOnApplicationFocusLost) Persist.Save();
	}

	void OnApplicationQuit()
	{
		if (!Const.DebugDisableSaveOnApplicationFocusLost) Persist.Save();
	}

	/// <summary>
	/// Tells the level's objects it is ending, drops every subscriber and every open blocking menu of
	/// it, then loads the scene; the new scene's objects subscribe again in their Awake and Start.
	/// </summary>
	public static void LoadLevel(string sceneName)
	{
		if (EventManager.onBeforeLevelLoading != null) EventManager.onBeforeLevelLoading();
		EventManager.reset();
		MenuBase.ClearBlockingMenus();
		Application.LoadLevel(sceneName);
	}

	public static void LoadMenuLevel()
	{
		LoadLevel(Const.menuSceneName);
	}

	public static void ReloadCurrentLevel()
	{
		LoadLevel(GetCurrentLevel());
	}

	/// <summary>
	/// The mission after the one just played; a mission that is not bought or not yet open sends the
	/// player to the main menu instead. GamePlay.MissionIndex is 1-based, GameProgress indexes
	/// 0-based.
	/// </summary>
	public static void LoadNextLevel()
	{
		GameProgress.MissionInfo next = GamePlay.GameProgress.GetNextMission(GetCurrentPlanet(), GamePlay.MissionIndex - 1, GamePlay.State);
		if (MenuMissionSelection.IsMissionOpen(next.Planet, next.Mission))
		{
			LoadLevel(Const.PlanetMissionDict[next.Planet][next.Mission].SceneName);
		}
		else
		{
			LoadMenuLevel();
		}
	}

	public static string GetCurrentLevel()
	{
		return Application.loadedLevelName;
	}

	/// <summary>
	/// The planet of the loaded mission (GamePlay sets it when the mission starts); outside a
	/// mission, the planet chosen last.
	/// </summary>
	public static PlanetType GetCurrentPlanet()
	{
		return GamePlay.PlanetType;
	}
}
