/*
 * Implements PurchaseWrapper on top of the StoreKit and Etcetera bindings. Prices come from the
 * store's product list, purchases and restores go through the store, and a product counts as
 * purchased when a saved transaction carries its identifier. Each store callback is matched back
 * to a StoreProducts value by searching ProductIdentifiers for the identifier it reports, and
 * subclasses only supply the identifier and default price tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class StoreKitPurchaseWrapper : PurchaseWrapper
{
    #region Ctor

    public StoreKitPurchaseWrapper(MonoBehaviour parent) : base(parent) { }

    #endregion

    public override bool CanMakePayments
    {
        get { return StoreKitBinding.canMakePayments(); }
    }

    public override bool NeedEtceteraNotifications
    {
        get { return true; }
    }

    #region Overrides of PurchaseWrapper

    protected override void ConcreteRestorePurchases()
    {
        // The handler is subscribed before the alert is shown, and it later tells the buttons
        // apart by their localized labels.
        EtceteraManager.alertButtonClicked += RestorationButtonClicked;
        EtceteraBinding.showAlertWithTitleMessageAndButtons(Strings.Get(3116), Strings.Get(3117), Strings.Get(27), Strings.Get(58));
    }

    private void RestorationButtonClicked(string button)
    {
        // It unsubscribes first, so each alert answer is handled once.
        EtceteraManager.alertButtonClicked -= RestorationButtonClicked;
        if (button == Strings.Get(58))
        {
            myGUI.UnblockInterface();
            return;
        }
        if (button == Strings.Get(27))
        {
            StoreKitBinding.restoreCompletedTransactions();
        }
    }

    protected override void RestorePrices()
    {
        // This runs from the base constructor after SetIdentifiers, so every mapped identifier is
        // requested.
        StoreKitBinding.requestProductData(ProductIdentifiers.Values.ToArray());
        StoreKitManager.productListReceived += OnProductsListRecieved;
    }

    private void OnProductsListRecieved(List<StoreKitProduct> products)
    {
        foreach (StoreKitProduct storeKitProduct in products)
        {
            var item = storeKitProduct;
            StoreProducts key = ProductIdentifiers.FirstOrDefault(x => x.Value == item.productIdentifier).Key;
            float price = 0F;
            // A failed parse leaves the price at 0, since TryParse zeroes its output, and parsing
            // follows the current culture.
            float.TryParse(item.price, out price);
            if (Prices.ContainsKey(key))
                Prices[key] = price;
            else
                Prices.Add(key, price);
        }
    }

    public override void PurchaseProduct(StoreProducts product)
    {
        // The identifier is looked up before any subscription, so an unmapped product throws
        // without leaving handlers attached.
        string identifier = ProductIdentifiers[product];
        StoreKitManager.purchaseFailed += OnStoreKitPurchaseFailed;
        // A cancellation is reported as a failure through the same handler.
        StoreKitManager.purchaseCancelled += OnStoreKitPurchaseFailed;
        StoreKitManager.purchaseSuccessful += OnStoreKitPurchaseSucceeded;
        AnyPurchaseInProcess = true;
        StoreKitBinding.purchaseProduct(identifier, 1);
    }

    private void OnStoreKitPurchaseFailed(string something)
    {
        // Both outcome handlers detach all three subscriptions, so the next PurchaseProduct starts
        // with exactly one set.
        StoreKitManager.purchaseFailed -= OnStoreKitPurchaseFailed;
        StoreKitManager.purchaseCancelled -= OnStoreKitPurchaseFailed;
        StoreKitManager.purchaseSuccessful -= OnStoreKitPurchaseSucceeded;
        AnyPurchaseInProcess = false;
        RaisePurchaseFailedEvent(something);        
    }

    private void OnStoreKitPurchaseSucceeded(StoreKitTransaction transaction)
    {
        StoreKitManager.purchaseFailed -= OnStoreKitPurchaseFailed;
        StoreKitManager.purchaseCancelled -= OnStoreKitPurchaseFailed;
        StoreKitManager.purchaseSuccessful -= OnStoreKitPurchaseSucceeded;
        AnyPurchaseInProcess = false;
        var key = ProductIdentifiers.FirstOrDefault(x => x.Value.ToLower().Trim() == transaction.productIdentifier.ToLower().Trim()).Key;
        RaisePurchaseSucceededEvent(key);
    }

    public override bool CheckProductPurchased(StoreProducts product)
    {
        var identifier = ProductIdentifiers[product];
        var TransactionsList = StoreKitBinding.getAllSavedTransactions();
        // Each saved transaction is compared ignoring case and outer spaces.
        return TransactionsList.Any(x => x.productIdentifier.ToLower().Trim() == identifier.ToLower().Trim());
    }

    #endregion
}
