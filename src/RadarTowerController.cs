/*
 * Buffs turrets in a radar tower's coverage cells and pays bonuses for events nearby. Each linked
 * turret gets the rank's firerate and damage bonus plus a skill bonus, and its experience gains
 * pass to this tower, scaled by a factor from the building settings. Links are rebuilt on wake-up,
 * on rank change and whenever a tower is built or sold, and dropped on hibernate. Kills and
 * tech-box drops within range add credits or tech, and ShowInfo draws a stretched link object to
 * each linked turret until HideInfo returns them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class RadarTowerController : TowerController
{
    /// <summary>
    /// Read once in Init and added to both the firerate and the damage bonus of every linked
    /// turret.
    /// </summary>
    private float _skillBonus;
    private float _experienceTransferFactor;
    private float _damageBonus;
    private float _firerateBonus;
    private float _moneyBonus;
    private float _techBonus;

    public GameObject linkPrefab;

    List<Container> _linkedTowerList;
    List<Container> _linkList;
    
    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
        _skillBonus = GamePlay.SkillManager.GetSkillBonus(SkillTitle.BuffRadarRadar);
        _experienceTransferFactor = GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].expmult;
        _linkedTowerList = new List<Container>();
        _linkList = new List<Container>();

    }

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();

        // Rank bonuses start at zero, so links made during wake-up carry only _skillBonus until
        // OnChangeRank sets them.
        _damageBonus = 0f;
        _firerateBonus = 0f;
        _moneyBonus = 0f;
        _techBonus = 0f;

        EventManager.onTowerCreate += OnCreateTower;
        EventManager.onTowerSell += OnSellTower;
        EventManager.onUnitKill += OnUnitKill;
        EventManager.onUnitDropTechBox += OnUnitDropTechBox;

        // Unlinking first removes the experience handlers and bonuses from earlier links before
        // new ones are added.
        UnlinkTowers();
        LinkCoverageTowers();
    }

    public override void Hibernate_DontCallMeManually()
    {
        UnlinkTowers();

        EventManager.onTowerCreate -= OnCreateTower;
        EventManager.onTowerSell -= OnSellTower;
        EventManager.onUnitKill -= OnUnitKill;
        EventManager.onUnitDropTechBox -= OnUnitDropTechBox;

        base.Hibernate_DontCallMeManually();
    }

    public override void OnChangeRank(int rank)
    {
        base.OnChangeRank(rank);

        _damageBonus = GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].parsed_kit_list[rank].damage_bonus;
        _firerateBonus = GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].parsed_kit_list[rank].firerate_bonus;
        _moneyBonus = GameSettings.settings.parsed_building_list[parentContainer.Shoot.UnitType].parsed_kit_list[rank].money_bonus + GamePlay.SkillManager.GetSkillBonus(SkillTitle.BonusMoneyRadar);
        _techBonus = GamePlay.SkillManager.GetSkillBonus(SkillTitle.BonusTechRadar);
        

        UnlinkTowers();
        LinkCoverageTowers();
    }

    private void LinkCoverageTowers()
    {
        Cell[] coverageCells = parentContainer.Shoot.DefaultCoverage;
        foreach (Cell coverageCell in coverageCells)
        {
            LinkTower(Map.Tiles[coverageCell].Unit);
        }
    }

    private void LinkTower(Container container)
    {
        if (!CheckLinkable(container)) return;

        _linkedTowerList.Add(container);
        container.Tower.onGainExperience += linkedTowerGainExperienceHandler;
        container.Shoot.SetFirerateBonus(_firerateBonus + _skillBonus);
        container.Shoot.SetDamageBonus(_damageBonus + _skillBonus);
    }

    private static bool CheckLinkable(Container container)
    {
        // Links only turrets other than radar, coordinator and amplifier types; a null unit is
        // refused.
        return container != null
            && container.HasFlag(ContainerFlags.OBJECT_TURRET)
            && container.Shoot.UnitType != XmlTagsUnitType.radar
            && container.Shoot.UnitType != XmlTagsUnitType.coordinator
            && container.Shoot.UnitType!=XmlTagsUnitType.amplifier;
    }

    private void UnlinkTowers()
    {
        foreach (Container container in _linkedTowerList.Where(t => t != null))
        {
            container.Tower.onGainExperience -= linkedTowerGainExperienceHandler;
            // On unlink the bonuses are set to zero, not reduced.
            container.Shoot.SetFirerateBonus(0f);
            container.Shoot.SetDamageBonus(0f);
        }
        _linkedTowerList.Clear();
    }


    private void OnCreateTower(Container container)
    {
        UnlinkTowers();
        LinkCoverageTowers();
    }

    private void OnSellTower(Container container)
    {
        UnlinkTowers();
        LinkCoverageTowers();
    }

    private void OnUnitKill(Container container)
    {
        // Skips units with no Unit, units outside Range, and any case where this radar has no
        // money bonus.
        if (container.Unit == null || !IsInRange(container.myTransform.position) || _moneyBonus <= 0f) return;

        // The payout is truncated and then raised to at least 1: an average cost of 40 with a
        // bonus of 0.1 gives 4, while 5 with 0.1 gives 0.5, which truncates to 0 and becomes 1.
        int bonusCredits = (int)(container.Unit.getCostAverage() * _moneyBonus);
        if (bonusCredits < 1) bonusCredits = 1;

        GamePlay.DepositCash(bonusCredits);
        myGUI.HUD.ShowPopupStringMessage("$"+bonusCredits.ToString(CultureInfo.InvariantCulture), myTransform.position + new Vector3(0, 0.5f, 0), Const.yellow);
    }
	
    private void OnUnitDropTechBox(Container container)
    {
        if (container.Unit == null || !IsInRange(container.myTransform.position) || _techBonus <= 0f) return;
		
        // Uses the same rounding as kills: the tech average times _techBonus is truncated and
        // raised to at least 1.
        int bonusTech = (int)(container.Unit.getTechAverage() * _techBonus);
        if (bonusTech < 1) bonusTech = 1;
		
        GamePlay.Tech += bonusTech;
		myGUI.HUD.ShowPopupStringMessage("{"+bonusTech.ToString(CultureInfo.InvariantCulture), myTransform.position + new Vector3(0, 0.9f, 0), Const.blue);
    }

    private bool IsInRange(Vector3 position)
    {
        // Compares squared lengths: with Range 3, a point 2.9 units away (8.41 < 9) is in range.
        return (position-myTransform.position).sqrMagnitude < parentContainer.Shoot.Range*parentContainer.Shoot.Range;
    }

    private void linkedTowerGainExperienceHandler(float exp)
    {
        // Worked: with expmult 0.5, a linked turret that gains 10 experience gives this tower 5.
        parentContainer.Shoot.experienceIncrease(exp * _experienceTransferFactor);
    }

    public override void ShowInfo()
    {
        base.ShowInfo();

        if(linkPrefab == null)
        {
            return;
        }
        

        foreach (Container container in _linkedTowerList)
        {
            var newLink = ObjectPool.Get(linkPrefab);
            newLink.WakeUp(myTransform.position);
            newLink.myTransform.LookAt(container.myTransform);
            var distance = (myTransform.position - container.myTransform.position).magnitude;
            // After LookAt the link's z axis faces the turret, so a z scale equal to the distance
            // stretches it along the line between the two.
            newLink.myTransform.localScale = new Vector3(1f, 1f, distance);
            _linkList.Add(newLink);
        }
    }



    public override void HideInfo()
    {
        base.HideInfo();
        foreach (Container container in _linkList)
        {
            container.ReturnToPool();
        }
        _linkList.Clear();
    }
}
