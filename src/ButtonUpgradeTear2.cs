/*
 * Upgrade button: when the selected tower's cash and tech upgrade costs for its current kit are
 * both affordable, it pays them, asks the parent menu to replace the turret with TurretToSpawn and
 * hides the menu.
 */
using UnityEngine;

public sealed class ButtonUpgradeTear2 : ButtonBase
{
    public GameObject TurretToSpawn;

    protected override void PostWakeUp()
    {
        // Labels the button with a red "#3" substring beside it.
        SubString = "#3";
        SubStringColor = Color.red;
    }

    protected override void Action()
    {
        TowerGunController controller = (parentMenu as MenuUpgradeTurret).SelectedTurretScript;
        int price = 0;
        int priceTech = 0;
        if (controller != null)
        {
            price = TowerCost.GetUpgradeCostForKitByType(controller.UnitType, controller.Ranking.CurrentKit);
            priceTech = TowerCost.GetTechUpgradeCostForKitByType(controller.UnitType, controller.Ranking.CurrentKit);
        }
        else
        {
            // With no gun turret selected, the radar controller supplies the unit type and kit
            // instead.
            RadarGunController radarController = (parentMenu as MenuUpgradeTurret).SelectedTurretRadarScript;
            price = TowerCost.GetUpgradeCostForKitByType(radarController.UnitType, radarController.Ranking.CurrentKit);
            priceTech = TowerCost.GetTechUpgradeCostForKitByType(radarController.UnitType, radarController.Ranking.CurrentKit);
        }
        // A zero cash or tech cost cancels the purchase outright.
        if( price==0 || priceTech==0) return;
            if(GamePlay.Money >= price && GamePlay.Tech >= priceTech)
            {
                GamePlay.WithdrawCash(price);
                GamePlay.WithdrawTech(priceTech);
                // The menu reacts to "ReplaceTurret" by flagging its focus as lost.
                parentMenu.Command(iTween.Hash(
                        "ReplaceTurret", TurretToSpawn
                        ));
                parentMenu.Hide();
            }
            else
            {
                //-- Not enough cash
            }            

    }
}
