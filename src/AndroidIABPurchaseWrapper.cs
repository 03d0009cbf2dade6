using UnityEngine;

/// <summary>
/// Wrapper for Android builds paying through Google Play in-app billing.
/// The store here takes no payment: each purchase answers not paid, it owns nothing and restores
/// nothing. Prices come from the price service, as this store gives none.
/// </summary>
public class AndroidIABPurchaseWrapper : DemoPurchaseWrapper
{
    public AndroidIABPurchaseWrapper(MonoBehaviour parent) : base(parent) {}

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
        RaisePurchaseFailedEvent("Google Play: the purchase of " + ProductIdentifiers[product] + " was not paid");
    }
}
