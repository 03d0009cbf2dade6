/*
 * Picks a platform store wrapper when the component wakes, asks it to restore purchases, and
 * exposes static ownership queries and purchase flows that any code can call. Each purchase flow
 * blocks the interface, checks that payments are possible, subscribes a pair of success and
 * failure handlers to the shared wrapper, and starts the purchase. Each handler unsubscribes both
 * before acting. The interface is unblocked either at once or when an Etcetera alert is dismissed.
 * Ownership is answered from nonzero PlayerPrefs flags keyed by product name and from the wrapper.
 */
using System;
using UnityEngine;

public class PurchaseManager : MonoBehaviour 
{
	/// <summary>
	/// Null until Awake runs, so every public entry point checks it first.
	/// </summary>
	private static PurchaseWrapper _purchaseWrapper;

	/// <summary>
	/// Set by PurchasePlanet and possibly replaced by AllPlanets in the alert callback before
	/// payment starts.
	/// </summary>
	private static StoreProducts _currentPurchaseKey = StoreProducts.AllPlanets;
	
	private void Awake()
	{
		// The wrapper is built with this component, so keeping it across scene loads keeps the
		// wrapper's owner alive.
		DontDestroyOnLoad(this);

		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				// Any option other than GooglePlay or Amazon falls back to the editor wrapper.
				switch (Const.AndroidPaymentOptions)
				{
					case AndroidPaymentOptions.GooglePlay:
						_purchaseWrapper = new AndroidIABPurchaseWrapper(this);
						break;
					case AndroidPaymentOptions.Amazon:
						_purchaseWrapper = new AmazonIAPPurchaseWrapper(this);
						break;
					default:
						_purchaseWrapper = new EditorPurchaseWrapper(this);
						break;
				}
				break;

			case RuntimePlatform.IPhonePlayer:
				// Four iOS variants, chosen first by the phone flag and then by the paid flag.
				_purchaseWrapper = Main.IsIphoneVersion ? 
					(Main.IsPaidVersion ? (PurchaseWrapper)new IPhonePaidStoreKitPurchaseWrapper(this) : new IPhoneStoreKitPurchaseWrapper(this)) : 
					(Main.IsPaidVersion ? (PurchaseWrapper)new IPadPaidStoreKitPurchaseWrapper(this) : new IPadStoreKitPurchaseWrapper(this));
				break;

			default:
				_purchaseWrapper = new EditorPurchaseWrapper(this);
				break;
		}

		_purchaseWrapper.RestorePurchases();
	}

	public static bool IsAllPlanetsPurchased()
	{
		if (Const.DebugPurchased) return true;

		// Flags written by OnPurchasePlanetSucceeded answer here even when no wrapper exists.
		if (PlayerPrefs.GetInt(StoreProducts.AllPlanets.ToString()) != 0) return true;

		// Owning the three single planets counts as owning the whole set.
		if (PlayerPrefs.GetInt(StoreProducts.RedPlanet.ToString()) != 0 && 
			PlayerPrefs.GetInt(StoreProducts.BrownPlanet.ToString()) != 0 && 
			PlayerPrefs.GetInt(StoreProducts.BlackPlanet.ToString()) != 0 
		)return true;

		if (_purchaseWrapper == null) return false;

		if (_purchaseWrapper.CheckProductPurchased(StoreProducts.AllPlanets)) return true;
		if (_purchaseWrapper.CheckProductPurchased(StoreProducts.RedPlanet) && _purchaseWrapper.CheckProductPurchased(StoreProducts.BrownPlanet) && _purchaseWrapper.CheckProductPurchased(StoreProducts.BlackPlanet)) return true;
	
		return false;
	}

	public static bool IsPlanetPurchased(PlanetType planet)
	{
		if (Const.DebugPurchased) return true;

		// planet type is "inner" (0 element in enum)
		if (planet == PlanetType.Planet1Green)return true;

		// no connection with store
		if (_purchaseWrapper == null)return false;

		// Runs before the per-planet lookup, so an AllPlanets flag returns true for Planet3Brown
		// without reading BrownPlanet.
		if (IsAllPlanetsPurchased()) return true;

		var key = PlanetToStoreProduct(planet);

		if (_purchaseWrapper.CheckProductPurchased(key))return true;
		if (PlayerPrefs.GetInt(key.ToString()) != 0) return true;

		return false;
	}

	private static StoreProducts PlanetToStoreProduct(PlanetType planet)
	{
		switch (planet)
		{
			case PlanetType.Planet2Red:
				return StoreProducts.RedPlanet;
			case PlanetType.Planet3Brown:
				return StoreProducts.BrownPlanet;
			case PlanetType.Planet4Black:
				return StoreProducts.BlackPlanet;
			default:
				// Any other planet maps to RedPlanet.
				return StoreProducts.RedPlanet;
		}
	}

	public static bool PurchaseDealSaw(PlanetType planet)
	{
		// Enum names form the key, so the first call for Planet2Red writes
		// "Planet2Red_purchaseDeal" and returns false, and later calls return true.
		if (PlayerPrefs.HasKey(planet + "_purchaseDeal")) return true;

		PlayerPrefs.SetInt(planet + "_purchaseDeal", 1);
		return false;
	}

	public static void PurchasePlanet(PlanetType nextPlanet)
	{
		if (_purchaseWrapper == null) return;
		// Refusing while a purchase runs stops handlers from being subscribed twice.
		if (_purchaseWrapper.AnyPurchaseInProcess) return;

		_currentPurchaseKey = PlanetToStoreProduct(nextPlanet);

		// The format gets the AllPlanets price first and the single planet price second.
		var message = string.Format(Strings.Get(3114), _purchaseWrapper.GetCostForProduct(StoreProducts.AllPlanets), _purchaseWrapper.GetCostForProduct(_currentPurchaseKey));

		// If the payment check fails, the alert from CanMakePayments unblocks the interface when
		// it is clicked.
		myGUI.BlockInterface();

		if (!CanMakePayments())
		{
			RaisePurchasePlanetRejected();
			return;
		}

		if (_purchaseWrapper.NeedEtceteraNotifications)
		{
			// The handler removes itself on the first click, so each alert is handled once.
			EtceteraManager.alertButtonClicked += OnPurchasePlanetInitialAlertClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButtons(Strings.Get(3115), message, Strings.Get(3119), Strings.Get(3118));
		}
		else
		{
			MakePlanetPayment(_currentPurchaseKey);
		}
	}

	private static void OnPurchasePlanetInitialAlertClicked(string button)
	{
		EtceteraManager.alertButtonClicked -= OnPurchasePlanetInitialAlertClicked;

		// if click to 'all planets' stripe
		if (button == Strings.Get(3119))
		{
			// Only the 'all planets' button switches the product; any other button buys the single
			// planet.
			_currentPurchaseKey = StoreProducts.AllPlanets;
		}

		MakePlanetPayment(_currentPurchaseKey);
	}

	private static void MakePlanetPayment(StoreProducts product)
	{
		// These are removed in both handlers, so only one outcome is handled per purchase.
		_purchaseWrapper.PurchaseSucceeded += OnPurchasePlanetSucceeded;
		_purchaseWrapper.PurchaseFailed += OnPurchasePlanetFailed;
		_purchaseWrapper.PurchaseProduct(product);
	}

	private static void OnPurchasePlanetFailed(string error)
	{
		_purchaseWrapper.PurchaseSucceeded -= OnPurchasePlanetSucceeded;
		_purchaseWrapper.PurchaseFailed -= OnPurchasePlanetFailed;

		// With alerts, unblocking waits for the Ok click through
		// EtceteraManager_alertButtonClicked.
		if (_purchaseWrapper.NeedEtceteraNotifications)
		{
			EtceteraManager.alertButtonClicked += EtceteraManager_alertButtonClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButton("Error", error, "Ok");
		}
		else
		{
			myGUI.UnblockInterface();
		}

		// Listeners are told as soon as the alert is shown, not when it is dismissed.
		RaisePurchasePlanetRejected();
	}

	private static void OnPurchasePlanetSucceeded(StoreProducts product)
	{
		_purchaseWrapper.PurchaseSucceeded -= OnPurchasePlanetSucceeded;
		_purchaseWrapper.PurchaseFailed -= OnPurchasePlanetFailed;

		// Buying AllPlanets also sets the three single planet flags, so later checks can be
		// answered from PlayerPrefs alone.
		PlayerPrefs.SetInt(product.ToString(), 1);
		if (product == StoreProducts.AllPlanets)
		{
			PlayerPrefs.SetInt(StoreProducts.RedPlanet.ToString(), 1);
			PlayerPrefs.SetInt(StoreProducts.BlackPlanet.ToString(), 1);
			PlayerPrefs.SetInt(StoreProducts.BrownPlanet.ToString(), 1);
		}
		myGUI.UnblockInterface();
		RaisePurchasePlanetSucceeded();
	}

	private static void RaisePurchasePlanetRejected()
	{
		if (PurchasePlanetRejected != null) PurchasePlanetRejected();
	}

	private static void RaisePurchasePlanetSucceeded()
	{
		if (PurchasePlanetSucceeded != null) PurchasePlanetSucceeded();
	}

	public static event Action PurchasePlanetRejected;
	public static event Action PurchasePlanetSucceeded;

	public static void Donate(StoreProducts product)
	{
		if (_purchaseWrapper == null) return;
		if (_purchaseWrapper.AnyPurchaseInProcess) return;

		// Other products return before the interface is blocked.
		if (product != StoreProducts.Donate0 && product != StoreProducts.Donate1 && product != StoreProducts.Donate2) return;

		myGUI.BlockInterface();

		// On this path the interface is unblocked only by the alert that CanMakePayments shows.
		if (!CanMakePayments())return;

		_purchaseWrapper.PurchaseFailed += DonateFailed;
		_purchaseWrapper.PurchaseSucceeded += DonateSuccessfull;
		_purchaseWrapper.PurchaseProduct(product);
	}

	private static void DonateFailed(string error)
	{
		_purchaseWrapper.PurchaseFailed -= DonateFailed;
		_purchaseWrapper.PurchaseSucceeded -= DonateSuccessfull;

		if (_purchaseWrapper.NeedEtceteraNotifications)
		{
			EtceteraManager.alertButtonClicked += EtceteraManager_alertButtonClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButton("Error", error, "Ok");
		}
		else
		{
			myGUI.UnblockInterface();
		}
	}

	private static void DonateSuccessfull(StoreProducts product)
	{
		_purchaseWrapper.PurchaseFailed -= DonateFailed;
		_purchaseWrapper.PurchaseSucceeded -= DonateSuccessfull;

		if (_purchaseWrapper.NeedEtceteraNotifications)
		{
			EtceteraManager.alertButtonClicked += EtceteraManager_alertButtonClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButton(Strings.Get(3106), Strings.Get(3107), Strings.Get(27));
		}
		else
		{
			myGUI.UnblockInterface();
		}

		// The game is notified while the thanks alert may still be open.
		GamePlay.OnDonatePassed(product);
	}

	public static void PurchaseGateRestoration()
	{
		if (_purchaseWrapper == null) return;
		if (_purchaseWrapper.AnyPurchaseInProcess) return;

		myGUI.BlockInterface();

		if (!CanMakePayments())return;

		_purchaseWrapper.PurchaseFailed += PurchaseGateRestorationFailed;
		_purchaseWrapper.PurchaseSucceeded += PurchaseGateRestorationSuccessfull;
		_purchaseWrapper.PurchaseProduct(StoreProducts.GateRestoration);
	}

	private static void PurchaseGateRestorationSuccessfull(StoreProducts product)
	{
		_purchaseWrapper.PurchaseFailed -= PurchaseGateRestorationFailed;
		_purchaseWrapper.PurchaseSucceeded -= PurchaseGateRestorationSuccessfull;

		// Granted before unblocking; unlike donations, success shows no alert.
		GamePlay.GateRestorationBought();

		myGUI.UnblockInterface();
	}

	private static void PurchaseGateRestorationFailed(string error)
	{
		_purchaseWrapper.PurchaseFailed -= PurchaseGateRestorationFailed;
		_purchaseWrapper.PurchaseSucceeded -= PurchaseGateRestorationSuccessfull;

		if (_purchaseWrapper.NeedEtceteraNotifications)
		{
			EtceteraManager.alertButtonClicked += EtceteraManager_alertButtonClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButton("Error", error, "Ok");
		}
		else
		{
			myGUI.UnblockInterface();
		}
	}

	/// <summary>
	/// A one-shot handler shared by every error, thanks and payment alert.
	/// </summary>
	private static void EtceteraManager_alertButtonClicked(string obj)
	{
		EtceteraManager.alertButtonClicked -= EtceteraManager_alertButtonClicked;
		myGUI.UnblockInterface();
	}

	public static float GetCostForProduct(StoreProducts product)
	{
		if (_purchaseWrapper == null) return 0;

		return _purchaseWrapper.GetCostForProduct(product);
	}

	private static bool CanMakePayments()
	{
		if (_purchaseWrapper == null) return false;
		if (!_purchaseWrapper.CanMakePayments)
		{
			// This alert is shown even when the wrapper does not ask for Etcetera notifications.
			EtceteraManager.alertButtonClicked += EtceteraManager_alertButtonClicked;
			EtceteraBinding.showAlertWithTitleMessageAndButton("Error", "Sorry, but you can't make payments from this device at the moment", "Ok");
			return false;
		}
		return true;
	}

	public static bool IsAnyProductPurchased()
	{
		if (_purchaseWrapper != null)
			return _purchaseWrapper.IsAnyProductPurchased();

		// With no wrapper this reports true.
		return true;
	}
}
