using UnityEngine;

/// <summary>
/// Wrapper for Android builds paying through Amazon in-app purchasing.
/// The store here takes no payment: each purchase answers not paid, it owns nothing and restores
/// nothing. Prices come from the price service, as this store gives none.
/// </summary>
public class AmazonIAPPurchaseWrapper : DemoPurchaseWrapper
{
    public AmazonIAPPurchaseWrapper(MonoBehaviour parent) : base(parent) {}

    public override bool CanMakePayments
    {
        get { return true; }
    }

    public override bool NeedEtceteraNotifications
    {
        get { return false; }
    }

    protected override void RestorePrices()
    {
        RestorePricesOverService();
    }

    public override void PurchaseProduct(StoreProducts product)
    {
        RaisePurchaseFailedEvent("Amazon Appstore: the purchase of " + ProductIdentifiers[product] + " was not paid");
    }
}
