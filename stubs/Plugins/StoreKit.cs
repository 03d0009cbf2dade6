// Stands in for the iOS StoreKit plugin (StoreKitBinding, StoreKitManager, StoreKitProduct,
// StoreKitTransaction). Headless stand-in written from the game's calls: payments are possible,
// every purchase is refused (unpaid), there is no price list (no product data), and only a test's
// own call has a purchase paid, kept for that test's save folder.
using System;
using System.Collections.Generic;
using System.Linq;

public class StoreKitProduct
{
	public string productIdentifier;
	public string price;
}

public class StoreKitTransaction
{
	public string productIdentifier;
}

public static class StoreKitManager
{
	public static event Action<string> purchaseFailed;
	// Never raised: the stand-in has no product data, and it refuses rather than cancels.
#pragma warning disable 0067
	public static event Action<List<StoreKitProduct>> productListReceived;
	public static event Action<string> purchaseCancelled;
#pragma warning restore 0067
	public static event Action<StoreKitTransaction> purchaseSuccessful;

	internal static void RaisePurchaseFailed(string error)
	{
		if (purchaseFailed != null) purchaseFailed(error);
	}

	internal static void RaisePurchaseSuccessful(StoreKitTransaction transaction)
	{
		if (purchaseSuccessful != null) purchaseSuccessful(transaction);
	}
}

public static class StoreKitBinding
{
	// The transactions recorded, by save folder (Application.persistentDataPath).
	private static readonly Dictionary<string, List<StoreKitTransaction>> saved = new Dictionary<string, List<StoreKitTransaction>>();

	private static List<StoreKitTransaction> Saved
	{
		get
		{
			string folder = UnityEngine.Application.persistentDataPath;
			if (!saved.ContainsKey(folder)) saved[folder] = new List<StoreKitTransaction>();
			return saved[folder];
		}
	}

	public static bool canMakePayments()
	{
		return true;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		Console.WriteLine("[store] no product data for " + productIdentifiers.Length + " products");
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		if (!payNext)
		{
			Console.WriteLine("[store] purchase refused: " + productIdentifier);
			StoreKitManager.RaisePurchaseFailed("Purchase refused: this build takes no payments");
			return;
		}
		payNext = false;
		var transaction = new StoreKitTransaction { productIdentifier = productIdentifier };
		Saved.Add(transaction);
		Console.WriteLine("[store] purchase paid by a test: " + productIdentifier);
		StoreKitManager.RaisePurchaseSuccessful(transaction);
	}

	public static List<StoreKitTransaction> getAllSavedTransactions()
	{
		return new List<StoreKitTransaction>(Saved);
	}

	public static void restoreCompletedTransactions()
	{
		Console.WriteLine("[store] restore: " + (Saved.Count == 0 ? "no completed transactions found" : "completed " + string.Join(", ", Saved.Select(t => t.productIdentifier))));
	}

	private static bool payNext;

	/// <summary>For tests only; nothing in the game or host calls it. The next purchase the game
	/// asks for is paid: its transaction is saved for this save folder and purchaseSuccessful raised.</summary>
	public static void PayNextPurchaseForTests()
	{
		payNext = true;
	}
}
