/*
 * Supplies the iPhone paid build's product identifiers and fallback prices, while
 * StoreKitPurchaseWrapper does the store work.
 */
using UnityEngine;

public class IPhonePaidStoreKitPurchaseWrapper : StoreKitPurchaseWrapper
{
    #region Overrides of PurchaseWrapper

    public IPhonePaidStoreKitPurchaseWrapper(MonoBehaviour parent) : base(parent) { }

    protected override void SetIdentifiers()
    {
        ProductIdentifiers.Add(StoreProducts.Donate0, "td3diphonepaid_donate1");
        ProductIdentifiers.Add(StoreProducts.Donate1, "td3diphonepaid_donate2");
        ProductIdentifiers.Add(StoreProducts.Donate2, "td3diphonepaid_donate3");
        // Only donations and gate restoration are mapped, so the planet unlocks have no identifier
        // here and cost 0 through GetCostForProduct.
        ProductIdentifiers.Add(StoreProducts.GateRestoration, "td3diphonepaid_reload_base_hp");
    }

    protected override void SetDefaultPrices()
    {
        Prices.Add(StoreProducts.Donate0, 0.99F);
        Prices.Add(StoreProducts.Donate1, 4.99F);
        Prices.Add(StoreProducts.Donate2, 9.99F);
        // These stay in effect until the store's product list replaces them.
        Prices.Add(StoreProducts.GateRestoration, 0.99F);
    }
    #endregion
}
