// Stands in for the iOS StoreKit plugin (StoreKitBinding, StoreKitManager, StoreKitProduct,
// StoreKitTransaction). Headless stand-in written from the game's calls: payments are possible,
// every purchase is refused (unpaid), and only a test's own call records a purchase.
using System;
using System.Collections.Generic;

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
	private static Action<List<StoreKitProduct>> productListHandlers;

	// The game subscribes just after asking for product data (StoreKitPurchaseWrapper.RestorePrices),
	// as a real store answers later; an answer nobody has heard yet goes to the next subscriber.
	public static event Action<List<StoreKitProduct>> productListReceived
	{
		add
		{
			productListHandlers += value;
			if (StoreKitBinding.pendingProducts != null)
			{
				var products = StoreKitBinding.pendingProducts;
				StoreKitBinding.pendingProducts = null;
				value(products);
			}
		}
		remove { productListHandlers -= value; }
	}

	public static event Action<string> purchaseFailed;
	// Never raised: the stand-in refuses rather than cancels.
#pragma warning disable 0067
	public static event Action<string> purchaseCancelled;
#pragma warning restore 0067
	public static event Action<StoreKitTransaction> purchaseSuccessful;

	internal static bool RaiseProductListReceived(List<StoreKitProduct> products)
	{
		if (productListHandlers == null) return false;
		productListHandlers(products);
		return true;
	}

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
	public const string Price = "0.99";

	private static readonly List<StoreKitTransaction> saved = new List<StoreKitTransaction>();
	internal static List<StoreKitProduct> pendingProducts;

	public static bool canMakePayments()
	{
		return true;
	}

	public static void requestProductData(string[] productIdentifiers)
	{
		var products = new List<StoreKitProduct>();
		foreach (string id in productIdentifiers)
			products.Add(new StoreKitProduct { productIdentifier = id, price = Price });
		Console.WriteLine("[store] product data for " + products.Count + " products, price " + Price + " each");
		if (!StoreKitManager.RaiseProductListReceived(products))
			pendingProducts = products;
	}

	public static void purchaseProduct(string productIdentifier, int quantity)
	{
		Console.WriteLine("[store] purchase refused: " + productIdentifier);
		StoreKitManager.RaisePurchaseFailed("Purchase refused: this build takes no payments");
	}

	public static List<StoreKitTransaction> getAllSavedTransactions()
	{
		return new List<StoreKitTransaction>(saved);
	}

	public static void restoreCompletedTransactions()
	{
		Console.WriteLine("[store] restore: no completed transactions found");
	}

	/// <summary>For tests only; nothing in the game or host calls it. Saves a transaction for the
	/// product and raises purchaseSuccessful.</summary>
	public static void RecordPurchaseForTests(string productIdentifier)
	{
		var transaction = new StoreKitTransaction { productIdentifier = productIdentifier };
		saved.Add(transaction);
		Console.WriteLine("[store] purchase recorded by a test: " + productIdentifier);
		StoreKitManager.RaisePurchaseSuccessful(transaction);
	}
}
