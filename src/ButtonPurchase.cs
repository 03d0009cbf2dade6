/*
 * Buys the first unpurchased planet, checked in the order red, brown, black. The work runs on
 * press, so Action is left empty.
 */
using UnityEngine;

sealed public class ButtonPurchase : ButtonBase
{
    protected override void Pressed()
    {
        // If all three planets are already bought, the request still goes to the black planet.
        PlanetType type = PlanetType.Planet4Black;
        if (!PurchaseManager.IsPlanetPurchased(PlanetType.Planet2Red)) { type = PlanetType.Planet2Red; }
        else if (!PurchaseManager.IsPlanetPurchased(PlanetType.Planet3Brown)) { type = PlanetType.Planet3Brown; }
        else if (!PurchaseManager.IsPlanetPurchased(PlanetType.Planet4Black)) { type = PlanetType.Planet4Black; }
        PurchaseManager.PurchasePlanet(type);
    }
    protected override void Action()
    {
    }
}
