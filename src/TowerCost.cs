using System.Collections.Generic;
using UnityEngine;

public static class TowerCost
{
	/*
	 * !!! TIP TO REVIEW GUY: Function repeat start with that comment.
	 * Here goes some specific headasses which i need to explain.
	 * 1) These towers are ranked towers, so their count will go in Architect count. Sorry.
	 * 2) These towers are dependant to their naturals, so their count will go in natural count. Sorry.
	 * I can't do anything, because other assumption are breaking everything.
	 * 3) Tower cost is treated in function GetTowerBuildCostByType, don't forget to modify increase coefficients
	 * and check the base price in GameSettings.xml
	 * 4) If you move TowerCost.AddTurret invoke to somewhere else - you're gonna lose all the business logic.
	 * Don't do that.
	 * 5) STRATEGY RELATED TO RADAR UPGRADE!!! Read comment in TowerGunController in Update function
	 * to see how the architect indicator is handled. Don't let me down.
	 */
	static Dictionary<XmlTagsUnitType, int> existingTowers = new Dictionary<XmlTagsUnitType, int>();

	public static void ClearTowerCounter()
	{
		existingTowers.Clear();
	}

	// WOW FUNCTION SUCH BUSINESSLOGIC!!!
	public static float GetTowerBuildCostByType(XmlTagsUnitType tower)
	{
		// Price rises by compound growth only past the limit; with base 100, limit 3, growth 0.1
		// and 5 towers, it is 100 * 1.1^2 = 121.
		int towerCount = GetNumberOfTurretsByType(tower);

		float base_tower_price = GameSettings.settings.parsed_building_list[tower].parsed_kit_list[GameSettings.settings.parsed_building_list[tower].minKit].cost;
		float finalPrice = 0;

		// If we bought more towers than limit - lets up cost!
		if (towerCount > GamePlay.PriceLimit)
		{
			// Since we know how much towers limit we've got, we need to record only
			// towers we've bought after the limit.
			float power = towerCount - GamePlay.PriceLimit;
			// Power could not be zero: If it is - our equation will stop increasing and will return base value
			// via simple multiplication to one (x^0 = 1)
			finalPrice = base_tower_price * Mathf.Pow(GamePlay.PriceGrowth + 1, power);
		}
		else
		{
			return base_tower_price;
		}

		return finalPrice;
	}

	// !!! Note: Run only if building of the tower is successful!!!
	public static void AddTurret(XmlTagsUnitType unitType)
	{
		// Here be HARDCODE! My count goes in architect count only.
		// XXX: FUCK THAT IF I CAN'T PLAY, PUT THEM IN NATURALS
		// BUT ALWAYS PLAY WITH ORIGINAL TURRET
		if (unitType == XmlTagsUnitType.grad || unitType == XmlTagsUnitType.topol)
		{
			unitType = XmlTagsUnitType.rlauncher;
		}
		else if (unitType == XmlTagsUnitType.dizplus || unitType == XmlTagsUnitType.panic)
		{
			unitType = XmlTagsUnitType.diz;
		}
		else if (unitType == XmlTagsUnitType.minigun || unitType == XmlTagsUnitType.mortar)
		{
			unitType = XmlTagsUnitType.spark;
		}
		else if (unitType == XmlTagsUnitType.amplifier || unitType == XmlTagsUnitType.coordinator)
		{
			unitType = XmlTagsUnitType.radar;
		}

		if (existingTowers.ContainsKey(unitType))
		{
			existingTowers[unitType]++;
		}
		else
		{
			existingTowers.Add(unitType, 1);
		}

		if (EventManager.onMoneyChange != null)
		{
			// A money change of zero makes listeners recompute prices shown from the new counts.
			EventManager.onMoneyChange(0);
		}
	}

	// !!! Note: Run only if selling of the tower is successfull
	public static void SubtractTurret(XmlTagsUnitType unitType)
	{
		// Here be HARDCODE! My count goes in architect count only.
		// XXX: FUCK THAT IF I CAN'T PLAY, PUT THEM IN NATURALS
		// BUT ALWAYS PLAY WITH ORIGINAL TURRET
		if (unitType == XmlTagsUnitType.grad || unitType == XmlTagsUnitType.topol)
		{
			unitType = XmlTagsUnitType.rlauncher;
		}
		else if (unitType == XmlTagsUnitType.dizplus || unitType == XmlTagsUnitType.panic)
		{
			unitType = XmlTagsUnitType.diz;
		}
		else if (unitType == XmlTagsUnitType.minigun || unitType == XmlTagsUnitType.mortar)
		{
			unitType = XmlTagsUnitType.spark;
		}
		else if (unitType == XmlTagsUnitType.amplifier || unitType == XmlTagsUnitType.coordinator)
		{
			unitType = XmlTagsUnitType.radar;
		}

		// Counts never go below zero, even if a type is subtracted more times than it was added.
		if (existingTowers.ContainsKey(unitType) && existingTowers[unitType] > 0)
		{
			existingTowers[unitType]--;
		}

		if (EventManager.onMoneyChange != null)
		{
			EventManager.onMoneyChange(0);
		}
	}

	public static int GetNumberOfTurretsByType(XmlTagsUnitType unitType)
	{
		return existingTowers.ContainsKey(unitType) ? existingTowers[unitType] : 0;
	}

	public static int GetUpgradeCostForKitByType(XmlTagsUnitType unitType, int rank)
	{
		return (int) GameSettings.settings.parsed_building_list[unitType].parsed_kit_list[rank].cost_upgrade;
	}

	public static int GetPromoteCostForKitByType(XmlTagsUnitType unitType, int rank)
	{
		int result = 0;
		// The last rank has no next kit, so the promote cost is 0.
		if (GameSettings.settings.parsed_building_list[unitType].parsed_kit_list.ContainsKey(rank + 1))
		{
			result = (int) GameSettings.settings.parsed_building_list[unitType].parsed_kit_list[rank + 1].cost_promote;
		}

		return result;
	}

	public static int GetTechUpgradeCostForKitByType(XmlTagsUnitType unitType, int rank)
	{
		return (int) GameSettings.settings.parsed_building_list[unitType].parsed_kit_list[rank].tech_upgrade;
	}
}
