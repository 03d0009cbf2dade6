using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The missions menu ("MenuMissions") of one planet: a preview per mission, shown one at a time
/// (ButtonPrevNextMission steps through them), and the mission Start loads. A mission that is
/// locked by stars, or on a planet not bought, has a locker preview and no scene to start.
/// </summary>
public class MenuMissionSelection : MenuBase
{
	public static MenuMissionSelection Instance { get; private set; }

	/// <summary>
	/// 0-based index of the preview shown; ButtonPrevNextMission loads and stores it per planet.
	/// </summary>
	public static int CurrentPlanetMissionIndex { get; set; }

	/// <summary>
	/// The mission shown last on each planet; static, so the mission scene reads it too.
	/// </summary>
	private static readonly Dictionary<PlanetType, int> _planetMissionIndex = new Dictionary<PlanetType, int>();

	public static int GetCurrentPlanetMissionIndex(PlanetType planet)
	{
		int index;
		_planetMissionIndex.TryGetValue(planet, out index);
		return index;
	}

	public static void SetCurrentPlanetMissionIndex(PlanetType planet, int index)
	{
		_planetMissionIndex[planet] = index;
	}

	/// <summary>
	/// A mission may be played when it is free (Const.freePlanets, Const.freeMisssionsNames) or its
	/// planet is bought.
	/// </summary>
	public static bool IsMissionPurchased(PlanetType planet, int missionIndex)
	{
		return Const.freePlanets.Contains(planet)
			|| Const.freeMisssionsNames.Contains(Const.PlanetMissionDict[planet][missionIndex].SceneName)
			|| PurchaseManager.IsPlanetPurchased(planet);
	}

	/// <summary>
	/// Open to play: unlocked by stars and progress, and free or bought.
	/// </summary>
	public static bool IsMissionOpen(PlanetType planet, int missionIndex)
	{
		return GamePlay.GameProgress.IsMissionAvailable(planet, missionIndex) && IsMissionPurchased(planet, missionIndex);
	}

	/// <summary>
	/// The mission Start loads.
	/// </summary>
	public class PlanetMission
	{
		public PlanetMission(string sceneName)
		{
			SceneName = sceneName;
		}

		public string SceneName { get; private set; }
	}

	public GameObject MissionPreviewPrefab;
	public GameObject LockedMissionPreviewPrefab;

	/// <summary>
	/// Where the menu's buttons (Prev, Next, Start, ...) stand, by their index in buttonsPrefabs.
	/// </summary>
	public Vector2[] ButtonPositions = new Vector2[0];

	/// <summary>
	/// Previews stand at the screen centre; the others wait off screen to the right.
	/// </summary>
	private readonly Vector3 _middlePreviewPosition = new Vector3(Const.ScreenWidth / 2, Const.ScreenHeight / 2, 0f);
	private readonly Vector3 _rightPreviewPosition = new Vector3(Const.ScreenWidth * 2, Const.ScreenHeight / 2, 0f);

	/// <summary>
	/// Each planet's previews are made once and kept: their details were written into the prefab
	/// just before each was taken, so a copy given back to the pool would come back with another
	/// mission's details.
	/// </summary>
	private readonly Dictionary<PlanetType, List<Container>> _previews = new Dictionary<PlanetType, List<Container>>();

	public PlanetType PlanetType { get; private set; }

	/// <summary>
	/// The mission shown, or null when it is locked by stars or not bought.
	/// </summary>
	public PlanetMission CurrentPlanetMission
	{
		get
		{
			int index = GetCurrentPlanetMissionIndex(PlanetType);
			PlanetMissionParam[] missions = Const.PlanetMissionDict[PlanetType];
			if (index < 0 || index >= missions.Length) return null;
			if (!IsMissionOpen(PlanetType, index)) return null;
			return new PlanetMission(missions[index].SceneName);
		}
	}

	void OnEnable()
	{
		Instance = this;
	}

	void OnDisable()
	{
		if (Instance == this) Instance = null;
	}

	protected override void OnMenuShow()
	{
		base.OnMenuShow();
		ShowPlanet(GamePlay.LastSelectedPlanet);
	}

	protected override void PostWakeUp()
	{
		for (int i = 0; i < buttonsPrefabs.Length; i++)
		{
			buttons[i].WakeUp(myTransform, ButtonPositions[i]);
		}
	}

	protected override void PostHibernate()
	{
		foreach (List<Container> previews in _previews.Values)
		{
			HidePreviews(previews);
		}
	}

	/// <summary>
	/// "ActivateMenu" "MenuMissions" with a "PlanetType" shows that planet's missions.
	/// </summary>
	public override void Command(Hashtable args)
	{
		if (!args.ContainsKey("ActivateMenu") || (string)args["ActivateMenu"] != "MenuMissions" || !args.ContainsKey("PlanetType"))
			return;

		ShowPlanet((PlanetType)args["PlanetType"]);
		SoundManager.instance.speech.Play(SoundTrack.Menu_SelectMission);
	}

	private void ShowPlanet(PlanetType planet)
	{
		PlanetType = planet;
		GamePlay.PlanetType = planet;
		GamePlay.LastSelectedPlanet = planet;

		foreach (var pair in _previews)
		{
			if (pair.Key != planet) HidePreviews(pair.Value);
		}

		List<Container> previews;
		if (!_previews.TryGetValue(planet, out previews))
		{
			previews = CreatePreviews(planet);
			_previews.Add(planet, previews);
		}

		int current = GetCurrentPlanetMissionIndex(planet);
		if (current >= previews.Count) current = 0;
		SetCurrentPlanetMissionIndex(planet, current);
		CurrentPlanetMissionIndex = current;

		for (int i = 0; i < previews.Count; i++)
		{
			previews[i].WakeUp(myTransform);
			// Placed from the menu's on-screen position, so a menu still sliding in brings them along.
			previews[i].myTransform.localPosition = (i == current ? _middlePreviewPosition : _rightPreviewPosition) - FinalOnscreenPosition;
		}
	}

	/// <summary>
	/// One preview per mission of the planet, in mission order; each is named after the planet,
	/// which is how ButtonPrevNextMission tells them apart.
	/// </summary>
	private List<Container> CreatePreviews(PlanetType planet)
	{
		var previews = new List<Container>();
		foreach (XmlMission mission in GameSettings.settings.system.mission_list.Where(x => x.planet == planet).OrderBy(x => x.code))
		{
			int index = mission.code - 1;
			GameObject prefab = IsMissionOpen(planet, index) ? MissionPreviewPrefab : LockedMissionPreviewPrefab;

			prefab.GetComponent<MenuMissionDetails>().SetMissionDetailsParams(mission);
			Container preview = ObjectPool.Get(prefab);
			preview.myGameObject.name = planet.ToString() + "Mission" + mission.code;
			preview.myTransform.parent = myTransform;
			MenuMissionDetails details = preview.myGameObject.GetComponent<MenuMissionDetails>();
			details.SceneName = Const.PlanetMissionDict[planet][index].SceneName;
			details.ParentMenu = this;
			previews.Add(preview);
		}
		return previews;
	}

	private static void HidePreviews(List<Container> previews)
	{
		foreach (Container preview in previews)
		{
			preview.Disable();
		}
	}
}
