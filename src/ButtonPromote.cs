/*
 * Promote button on the turret upgrade menu. Each frame it shows either a blinking promote label
 * or the selected turret's experience progress. On release it charges the promote cost for the
 * turret's current kit, but only if the promotion goes through.
 */
using System.Globalization;
using UnityEngine;

public sealed class ButtonPromote : ButtonBase
{
    protected override void Action()
    {
        TowerGunController controller = (parentMenu as MenuUpgradeTurret).SelectedTurretScript;
        int price = TowerCost.GetPromoteCostForKitByType(controller.UnitType, controller.Ranking.CurrentKit);
        // The checks run left to right, so Promote is tried only when cash covers the price, and
        // cash is withdrawn only after Promote reports success.
        if ((GamePlay.Money >= price )&& (controller.Ranking != null) && (controller.Ranking.Promote()))
        {
            GamePlay.WithdrawCash(price);
        }
        else
        {
            //-- Not enough cash
        }
    }

    void Update()
    {
        MenuUpgradeTurret turretUpgradeMenu = (parentMenu as MenuUpgradeTurret);
        if (turretUpgradeMenu.SelectedTurretScript != null)
        {
            if (turretUpgradeMenu.SelectedTurretScript.Ranking.canPromote())
            {
                if (buttonName.Mesh.text != Strings.Get(Const.StringIdPromote))
                {
                    SetButtonName(Strings.Get(Const.StringIdPromote), FontType.Big);
                    buttonName.SetBlink(Color.white, Color.white / 2, 0.5f);
                }
            }
            else
            {
                float curExp = turretUpgradeMenu.SelectedTurretScript.Ranking.Experience;
                // With 40 experience and a limit of 100 this gives the exp label followed by
                // ":40(100)".
                string txt =
                    Strings.Get(Const.StringIdExp) + ":" + curExp.ToString(CultureInfo.InvariantCulture) + "(" +
                    turretUpgradeMenu.SelectedTurretScript.Ranking.nextExperienceLimit.ToString(CultureInfo.InvariantCulture) +
                    ")";

                if (buttonName.Mesh.text != txt)
                {
                    SetButtonName(txt, FontType.Small);
                }
            }
        }
        else
        {
            parentMenu.FocusLost = true;
        }
    }
}
