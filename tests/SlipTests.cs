using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SlipTests
{
	private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public SlipTests()
	{
		GameSettings.initialize(null);
	}

	[Fact]
	public void MapLayerDecodingReadsTheLastCell()
	{
		Map map = null;
		Prefab.Asset("Map", g => map = g.AddComponent<Map>());
		typeof(Map).GetField("_mWidth", Private).SetValue(null, 2);
		typeof(Map).GetField("_mLength", Private).SetValue(null, 1);
		string layer = Convert.ToBase64String(new byte[] { 7, 0, 0, 0, 9, 0, 0, 0 });
		var cells = (int[])typeof(Map).GetMethod("DecodeBase64ToInt", Private).Invoke(map, new object[] { layer });
		Assert.Equal(new[] { 7, 9 }, cells);
	}

	[Fact]
	public void BuiltGradRaisesTheRocketTowersPrice()
	{
		TowerCost.ClearTowerCounter();
		float basePrice = TowerCost.GetTowerBuildCostByType(XmlTagsUnitType.rlauncher);
		for (int i = 0; i <= GamePlay.PriceLimit; i++) TowerCost.AddTurret(XmlTagsUnitType.grad);
		Assert.Equal(basePrice * (1 + GamePlay.PriceGrowth), TowerCost.GetTowerBuildCostByType(XmlTagsUnitType.rlauncher), 3);
		TowerCost.ClearTowerCounter();
	}

	[Fact]
	public void RefundAndUpgradePricesAtEachRankComeFromThatRanksKit()
	{
		ButtonSell sell = null;
		Prefab.Asset("ButtonSell", g => sell = g.AddComponent<ButtonSell>());
		typeof(ButtonSell).GetField("sellPriceMultiplier", Private).SetValue(null, GameSettings.settings.system.sellrate);
		MethodInfo refund = typeof(ButtonSell).GetMethod("CalculateSellCost", Private);
		foreach (var type in new[] { XmlTagsUnitType.spark, XmlTagsUnitType.rlauncher, XmlTagsUnitType.radar })
		{
			XmlBuilding building = GameSettings.settings.parsed_building_list[type];
			for (int rank = building.minKit; rank <= building.maxKit; rank++)
			{
				XmlBuildingKit kit = building.parsed_kit_list[rank];
				Assert.Equal((float)(int)(kit.cost * GameSettings.settings.system.sellrate), (float)refund.Invoke(sell, new object[] { rank, type }));
				Assert.Equal((int)kit.cost_upgrade, TowerCost.GetUpgradeCostForKitByType(type, rank));
				int promote = rank < building.maxKit ? (int)building.parsed_kit_list[rank + 1].cost_promote : 0;
				Assert.Equal(promote, TowerCost.GetPromoteCostForKitByType(type, rank));
			}
		}
	}
}
