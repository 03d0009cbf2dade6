/*
 * Info panel for a tower. Each show method fills the same picture, description, money and tech
 * slots from the parsed building settings for an upgrade, promotion, sale or plain description,
 * and hides the slots that do not apply. Costs are green when affordable and red otherwise, and
 * the upgrade and promote views also play a spoken warning when the player is short. A pooled
 * background is fetched on wake-up and returned on hibernate, which also drops any picture. An
 * unassigned TextBox makes that slot's show and hide calls do nothing.
 */
using System.Globalization;
using UnityEngine;

public class MenuTowerInfo : ContainerComponent
{
    public Transform imageContainer;
    public TextBox textDescription;
    public TextBox textMoney;
    public TextBox textTech;
    public GameObject[] imagePrefabs;
    public GameObject BackgroundPrefab;

    private Container _image;
    private Container _background;

    public Vector3 BackgroundPosition = Vector3.zero;
    public Vector3 BackgroundSize = Vector3.zero;

    public Vector2 IPadPosition = Vector2.zero;
    public Vector2 IPhonePosition = Vector2.zero;

    public override void Init_DontCallMeManually()
    {
    }

    public override void WakeUp_DontCallMeManually()
    {
        if (BackgroundPrefab != null)
        {
            // The background is sized before WakeUp places it under this transform at
            // BackgroundPosition.
            _background = ObjectPool.Get(BackgroundPrefab);
            if (_background.Image != null)
            {
                _background.Image.SetImageSize(BackgroundSize);
            }

            _background.WakeUp(myTransform, BackgroundPosition);
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (_background != null)
        {
            _background.ReturnToPool();
            _background = null;
        }

        hideImage();
    }

    public void showUpgradeInfo(Container towerContainer, int upgradeBranch)
    {
        // upgradeBranch indexes the current type's upgrade list; the picture shows the tower the
        // upgrade produces, not the current one.
        XmlBuildingUpgrade nextUpgrade = GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].upgrade_list[upgradeBranch];
        int neededTowerType = (int)nextUpgrade.tower;

        showImage(neededTowerType);
        showDescription(nextUpgrade.upgrade_string_id);
        showMoney((int)nextUpgrade.cost, (int)nextUpgrade.cost <= GamePlay.Money);
        showTech((int)nextUpgrade.tech, (int)nextUpgrade.tech <= GamePlay.Tech);

        // Only one warning plays; when both tech and cash are short, the tech warning wins.
        if (nextUpgrade.tech > GamePlay.Tech)
        {
            SoundManager.instance.speech.Play(SoundTrack.Gameplay_NotEnoughTech);
        }
        else if (nextUpgrade.cost > GamePlay.Money)
        {
            SoundManager.instance.speech.Play(SoundTrack.Gameplay_NotEnoughMoney);
        }
    }

    public void showPromoteInfo(Container towerContainer)
    {
        int neededTowerType = (int)towerContainer.Shoot.UnitType;
        
        showImage(neededTowerType);
        // Reads the kit one rank above the current one, so that next kit must exist in the list.
        showDescription(GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].parsed_kit_list[towerContainer.Shoot.Rank + 1].promote_string_id);
        int promoteCost = (int)GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].parsed_kit_list[towerContainer.Shoot.Rank + 1].cost_promote;
        showMoney(promoteCost, promoteCost <= GamePlay.Money);
        hideTech();

        // Cost equal to cash counts as affordable, matching the green colouring above.
        if (promoteCost > GamePlay.Money)
        {
            SoundManager.instance.speech.Play(SoundTrack.Gameplay_NotEnoughMoney);
        }
    }

    public void showSellInfo(Container towerContainer)
    {
        int neededTowerType = (int)towerContainer.Shoot.UnitType;

        showImage(neededTowerType);
        hideDescription();
        // Prices by the current rank's kit. For example, cost 120 at sell rate 0.5 gives 60, shown
        // as "$60" and always in green.
        float sellPrice = GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].parsed_kit_list[towerContainer.Shoot.Rank].cost * GameSettings.settings.system.sellrate;
        showMoney((int)sellPrice, true);
        hideTech();
    }

    public void showTowerInfo(Container towerContainer)
    {
        int neededTowerType = (int)towerContainer.Shoot.UnitType;

        showImage(neededTowerType);
        // The title and description ids are resolved here and joined on two lines, so the text
        // goes through the string overload and is shown in Const.meadow.
        string description = Strings.Get(GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].title_string_id) + "\n" + Strings.Get(GameSettings.settings.parsed_building_list[towerContainer.Shoot.UnitType].desc_string_id);
        showDescription(description);
        hideMoney();
        hideTech();
    }

    /// <summary>
    /// Replaces any picture already shown; towerType indexes imagePrefabs, so the array
    /// must be ordered and sized by that enum.
    /// </summary>
    private void showImage(int towerType)
    {
        hideImage();
        _image = ObjectPool.Get(imagePrefabs[towerType]);
        _image.WakeUp(imageContainer, imagePrefabs[towerType].transform.position);
    }

    private void hideImage()
    {
        if (_image == null)
        {
            return;
        }

        _image.ReturnToPool();
        _image = null;
    }

    private void showDescription(int stringId)
    {
        if (textDescription == null)
        {
            return;
        }

        // Text is cleared and the colour reset to white so that a previous literal text or colour
        // does not carry over.
        textDescription.StringID = stringId;
        textDescription.Text = string.Empty;
        textDescription.TextColor = Color.white;
        textDescription.UpdateText();
    }

    private void showDescription(string text)
    {
        if (textDescription == null)
        {
            return;
        }

        textDescription.StringID = -1;
        textDescription.Text = text;        
        textDescription.TextColor = Const.meadow;
        textDescription.UpdateText();
    }

    private void hideDescription()
    {
        if (textDescription == null)
        {
            return;
        }

        // Hiding clears the text but leaves the colour; every show call sets it again.
        textDescription.StringID = -1;
        textDescription.Text = string.Empty;
        textDescription.UpdateText();
    }

    private void showMoney(int amount, bool isEnabled)
    {
        if (textMoney == null)
        {
            return;
        }
        
        textMoney.StringID = -1;
        // For example, 250 becomes "$250"; invariant culture keeps the digits independent of
        // device locale.
        textMoney.Text = "$" + amount.ToString(CultureInfo.InvariantCulture);
        textMoney.TextColor = isEnabled ? Const.green : Const.red;
        textMoney.UpdateText();
    }

    private void hideMoney()
    {
        if (textMoney == null)
        {
            return;
        }
        
        textMoney.StringID = -1;
        textMoney.Text = string.Empty;
        textMoney.UpdateText();
    }

    private void showTech(int amount, bool isEnabled)
    {
        if (textTech == null)
        {
            return;
        }

        textTech.StringID = -1;
        // Tech amounts carry a "{" prefix rather than "$", so 3 becomes "{3".
        textTech.Text = "{" + amount.ToString(CultureInfo.InvariantCulture);
        textTech.TextColor = isEnabled ? Const.green : Const.red;
        textTech.UpdateText();
    }

    private void hideTech()
    {
        if (textTech == null)
        {
            return;
        }

        textTech.StringID = -1;
        textTech.Text = string.Empty;
        textTech.UpdateText();
    }
}
