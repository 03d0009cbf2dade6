/*
 * Sell button on the turret upgrade menu. On the first frame after each wake-up it reads the
 * selected tower, prices it from its kit cost and the sell rate, and puts that amount in its
 * label. On release it pays that amount, sells the tower and hides the menu.
 */
using UnityEngine;

public class ButtonSell : ButtonBase
{
    TowerGunController selectedTurretGunController;
    RadarGunController selectedRadarGunController;
    Container selectedTower;
    XmlTagsUnitType towerType;
    float sellCost;
    bool doCalculation;
    /// <summary>
    /// Shared by all sell buttons and reloaded from settings on every wake-up.
    /// </summary>
    static float sellPriceMultiplier;

    protected override void PostWakeUp()
    {
        base.PostWakeUp();
        // Makes the next Update compute the price once; later selection changes within the same
        // wake-up do not refresh the label.
        doCalculation = true;
        sellPriceMultiplier = GameSettings.settings.system.sellrate;
    }

    void Update()
    {
        if (doCalculation)
        {
            selectedTower = (parentMenu as MenuUpgradeTurret).SelectedTower;
            selectedTurretGunController = (parentMenu as MenuUpgradeTurret).SelectedTurretScript;
            towerType = selectedTurretGunController.UnitType;
            sellCost = CalculateSellCost(
                selectedTurretGunController.Rank,
                towerType
                );
            SetButtonName(string.Format(Strings.Get(StringID), (int)sellCost), FontType.Small);
            doCalculation = false;
        }
    }

    private float CalculateSellCost(int rank, XmlTagsUnitType towerType)
    {
        // Also stores the unrounded product in the field. For example, kit cost 75 at sell rate
        // 0.5 gives 37.5, which the caller then overwrites with the returned 37.
        sellCost = GameSettings.settings.parsed_building_list[towerType].parsed_kit_list[rank].cost * sellPriceMultiplier;
        return (int)sellCost;
    }

    protected override void Action()
    {
        // Pays the price from the last calculation, truncated to whole cash.
        GamePlay.DepositCash((int)sellCost);
        selectedTower.Tower.Sell();

        // Each listed type is replaced in towerType by its paired type; unlisted types keep their
        // value.
        switch(towerType)
        {
            case XmlTagsUnitType.minigun:
                towerType = XmlTagsUnitType.spark;
                break;
            case XmlTagsUnitType.mortar:
                towerType = XmlTagsUnitType.spark;
                break;
            case XmlTagsUnitType.grad:
                towerType = XmlTagsUnitType.rlauncher;
                break;
            case XmlTagsUnitType.topol:
                towerType = XmlTagsUnitType.rlauncher;
                break;
            case XmlTagsUnitType.dizplus:
                towerType = XmlTagsUnitType.diz;
                break;
            case XmlTagsUnitType.panic:
                towerType = XmlTagsUnitType.diz;
                break;
            case XmlTagsUnitType.coordinator:
                towerType = XmlTagsUnitType.radar;
                break;
            case XmlTagsUnitType.amplifier:
                towerType = XmlTagsUnitType.radar;
                break;
        }

        parentMenu.Hide();

    }
}
