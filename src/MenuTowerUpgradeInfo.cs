/*
 * Popup that shows a tower's next promotion or a chosen upgrade. It displays a pooled picture from
 * imagePrefabs, the cash and tech costs coloured by affordability, and a description picked from
 * per-type string id tables. The visible flag records whether a picture is held, so each show call
 * first releases the previous one, and hiding the menu releases it too.
 */
using System.Collections;
using UnityEngine;

public class MenuTowerUpgradeInfo : MenuBase
{
    public TextBox textMoney;
    public TextBox textTech;
    public TextBox textInfo;
    public Transform imageContainer;
    public GameObject[] imagePrefabs;
    public int[] descriptionStringIDs;
    public int[] upgradeStringIDs;
    private Container image;
    private bool visible = false;

    /// <summary>
    /// Commands are ignored by this menu.
    /// </summary>
    public override void Command(Hashtable args)
    {
    }
    protected override void OnMenuHide()
    {
        hideInfo();
        base.OnMenuHide();
    }

    public void showPromoteInfo(Container tower)
    {
        // imagePrefabs and descriptionStringIDs are indexed by the unit type's enum value, so both
        // must be ordered by that enum.
        if (visible) hideInfo();
		XmlTagsUnitType type = tower.Shoot.UnitType;
        image = ObjectPool.Get(imagePrefabs[(int)(type)]);
        image.WakeUp(imageContainer, Vector3.zero);
        // Promotion is priced from the kit after the current one and shown without a "$" prefix;
        // the tech slot is blanked.
        int promoteCost = (int)GameSettings.settings.parsed_building_list[type].parsed_kit_list[tower.Shoot.Ranking.CurrentKit + 1].cost_promote;
        textMoney.Text = promoteCost.ToString();
        textMoney.TextColor = (promoteCost > GamePlay.Money) ? Const.red : Const.green;
        textMoney.UpdateText();
        textTech.Text = (string.Empty);
        textTech.UpdateText();
        textInfo.StringID = descriptionStringIDs[(int)(type)];
        textInfo.UpdateText();
        visible = true;
    }

    public void showUpgradeInfo(Container tower, int upgradeBranch)
    {
        if (visible) hideInfo();
        XmlBuildingUpgrade up = GameSettings.settings.parsed_building_list[tower.Shoot.UnitType].upgrade_list[upgradeBranch];
        // The picture and description follow the upgrade's target tower, while the costs come from
        // upgradeBranch of the current type.
        image = ObjectPool.Get(imagePrefabs[(int)(up.tower)]);
        image.WakeUp(imageContainer, Vector3.zero);
        textMoney.Text = "$" + ((int)(up.cost)).ToString();
        textMoney.TextColor = ((int)(up.cost) > GamePlay.Money) ? Const.red : Const.green;
        textMoney.UpdateText();
        textTech.Text = "{" + ((int)(up.tech)).ToString();
        textTech.TextColor = ((int)(up.tech) > GamePlay.Tech) ? Const.red : Const.green;
        textTech.UpdateText();
        textInfo.StringID = upgradeStringIDs[(int)(up.tower)];
        textInfo.UpdateText();
        visible = true;
    }

    public void hideInfo()
    {
        if (visible)
        {
            // Only the picture is released; the text boxes keep their last values.
            image.ReturnToPool();
            image = null;
            visible = false;
        }
    }
}
