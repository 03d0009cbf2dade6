using UnityEngine;

/// <summary>
/// Wrapper for the editor and the other players that have no store: payments are not possible,
/// so PurchaseManager refuses every purchase before it reaches PurchaseProduct; nothing is owned
/// and nothing is restored.
/// </summary>
public class EditorPurchaseWrapper : PurchaseWrapper
{
    public EditorPurchaseWrapper(MonoBehaviour parent) : base(parent) {}

    public override bool CanMakePayments
    {
        get { return false; }
    }

    public override bool NeedEtceteraNotifications
    {
        get { return false; }
    }

    protected override void ConcreteRestorePurchases()
    {
        // No store, no purchases to restore.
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
        // No store to ask: the default prices stay.
    }

    public override void PurchaseProduct(StoreProducts product)
    {
        RaisePurchaseFailedEvent("There is no store here, so no purchase can be made");
    }

    public override bool CheckProductPurchased(StoreProducts product)
    {
        return false;
    }
}
