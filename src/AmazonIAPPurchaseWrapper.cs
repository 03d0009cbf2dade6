using UnityEngine;

/// <summary>
/// Wrapper for Android builds paying through Amazon in-app purchasing.
/// The store here takes no payment: each purchase answers not paid, it owns nothing and restores
/// nothing. Prices come from the price service, as this store gives none.
/// </summary>
public class AmazonIAPPurchaseWrapper : PurchaseWrapper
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

    protected override void ConcreteRestorePurchases()
    {
        // The store holds no purchases for this user.
    }

    protected override void SetIdentifiers()
    {
        ProductIdentifiers.Add(StoreProducts.Donate0, "totaldefense3d_donate1");
        ProductIdentifiers.Add(StoreProducts.Donate1, "totaldefense3d_donate2");
        ProductIdentifiers.Add(StoreProducts.Donate2, "totaldefense3d_donate3");
        ProductIdentifiers.Add(StoreProducts.AllPlanets, "totaldefense3d_unlock_all_planets");
        ProductIdentifiers.Add(StoreProducts.RedPlanet, "totaldefense3d_unlock_planet_red");
        ProductIdentifiers.Add(StoreProducts.BrownPlanet, "totaldefense3d_unlock_planet_brown");
        ProductIdentifiers.Add(StoreProducts.BlackPlanet, "totaldefense3d_unlock_planet_black");
        ProductIdentifiers.Add(StoreProducts.GateRestoration, "totaldefense3d_reload_base_hp");
    }

    protected override void SetDefaultPrices()
    {
        Prices.Add(StoreProducts.Donate0, 0.99F);
        Prices.Add(StoreProducts.Donate1, 4.99F);
        Prices.Add(StoreProducts.Donate2, 9.99F);
        Prices.Add(StoreProducts.AllPlanets, 1.99F);
        Prices.Add(StoreProducts.RedPlanet, 0.99F);
        Prices.Add(StoreProducts.BrownPlanet, 0.99F);
        Prices.Add(StoreProducts.BlackPlanet, 0.99F);
        Prices.Add(StoreProducts.GateRestoration, 0.99F);
    }

    protected override void RestorePrices()
    {
        RestorePricesOverService();
    }

    public override void PurchaseProduct(StoreProducts product)
    {
        RaisePurchaseFailedEvent("Amazon Appstore: the purchase of " + ProductIdentifiers[product] + " was not paid");
    }

    public override bool CheckProductPurchased(StoreProducts product)
    {
        return false;
    }
}
