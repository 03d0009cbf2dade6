using UnityEngine;

/// <summary>
/// The planets' orbit in the main menu: it turns slowly while the planets are shown, and it is
/// the way from a planet to its missions. A planet not bought is offered for purchase once, the
/// first time it is chosen; after that its missions show, locked to play.
/// </summary>
public class OrbitRotator : MonoBehaviour
{
	public static OrbitRotator Instance { get; private set; }

	/// <summary>
	/// Degrees a second around the orbit's own up axis.
	/// </summary>
	public float RotationSpeed = 2f;

	/// <summary>
	/// The planet chosen last; it starts as the one the slot remembers.
	/// </summary>
	public PlanetType CurrentPlanet { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		CurrentPlanet = GamePlay.LastSelectedPlanet;
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	void Update()
	{
		if (myGUI.IsActiveMenu("MenuPlanets"))
		{
			transform.Rotate(0f, RotationSpeed * Time.deltaTime, 0f);
		}
	}

	public void UsePlanet(PlanetType planet)
	{
		CurrentPlanet = planet;
		SoundManager.instance.fx.Play(SoundTrack.planet_select);
		GlobalStats.Log(FlurryEvents.MainMenu_SelectLevel_SelectPlanet, "Planet", planet.ToString());
		OpenPlanet(planet, false);
	}

	/// <summary>
	/// From the missions menu (a start that cannot load) an unbought planet is offered again.
	/// </summary>
	public void UseCurrentPlanet()
	{
		OpenPlanet(CurrentPlanet, myGUI.IsActiveMenu("MenuMissions"));
	}

	private void OpenPlanet(PlanetType planet, bool offerPurchase)
	{
		GamePlay.LastSelectedPlanet = planet;
		GamePlay.PlanetType = planet;

		myGUI.HideMenu("MenuPlanets");
		if (!PurchaseManager.IsPlanetPurchased(planet) && (offerPurchase || !PurchaseManager.PurchaseDealSaw(planet)))
		{
			// MenuPurchase buys GamePlay.PlanetType and goes back to this planet's missions.
			myGUI.HideMenu("MenuMissions");
			myGUI.ShowMenu("MenuPurchase");
			return;
		}
		myGUI.ShowMenu("MenuMissions");
		myGUI.Command(iTween.Hash("ActivateMenu", "MenuMissions", "PlanetType", planet));
	}
}
