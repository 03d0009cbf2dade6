/*
 * Shows a purchase menu. After wake-up it places its two buttons, waits two seconds, subscribes to
 * the purchase result events and asks PurchaseManager to buy the current planet. Success or
 * rejection hides the menu. Hiding then activates the missions menu for the last selected planet.
 */
using UnityEngine;
using System.Collections;

public class MenuPurchase : MenuBase
{
    protected override void PostWakeUp()
    {
        base.PostWakeUp();
        buttons[0].WakeUp(myTransform, Vector3.zero);
        buttons[1].WakeUp(myTransform, new Vector3(-469, -242, 0));
        StartCoroutine(ShowIOSPurchaseMenu());
    }

    protected override void OnMenuHide()
    {
        base.OnMenuHide();
        myGUI.Command(iTween.Hash("ActivateMenu", "MenuMissions", "PlanetType", GamePlay.LastSelectedPlanet));
    }

    IEnumerator ShowIOSPurchaseMenu()
    {
        yield return new WaitForSeconds(2f);
        PurchaseManager.PurchasePlanetRejected += PurchaseManager_PurchasePlanetRejected;
        PurchaseManager.PurchasePlanetSucceeded += PurchaseManager_PurchasePlanetSucceeded;

        PurchaseManager.PurchasePlanet(GamePlay.PlanetType);
    }

    void PurchaseManager_PurchasePlanetSucceeded()
    {
        Hide();
    }

    void PurchaseManager_PurchasePlanetRejected()
    {
        Hide();
    }

    public override void Command(Hashtable args)
    {
    }
}
