/*
 * Reaches three small routines by reflection: map layer decoding, a fixed stack's full and empty
 * cases, and tower price growth past a count limit.
 */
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
		// Width 2 by length 1 makes two cells, and the eight bytes are the little-endian ints 7
		// and 9.
		string layer = Convert.ToBase64String(new byte[] { 7, 0, 0, 0, 9, 0, 0, 0 });
		var cells = (int[])typeof(Map).GetMethod("DecodeBase64ToInt", Private).Invoke(map, new object[] { layer });
		Assert.Equal(new[] { 7, 9 }, cells);
	}

	[Fact]
	public void FullWaveStackRefusesAPushAndKeepsItsTopValue()
	{
		var stack = new UnsafeFixedStack(2);
		stack.addValue(1);
		stack.addValue(2);
		Assert.False(stack.addValue(3));
		Assert.Equal(2, stack.getValue());
		Assert.Equal(1, stack.getValue());
		// Pops go last in first out, 2 then 1, and an empty stack gives -1.
		Assert.Equal(-1, stack.getValue());
	}

	[Fact]
	public void BuiltGradRaisesTheRocketTowersPrice()
	{
		TowerCost.ClearTowerCounter();
		float basePrice = TowerCost.GetTowerBuildCostByType(XmlTagsUnitType.rlauncher);
		// PriceLimit + 1 grads push past the limit, so the rocket launcher must cost base × (1 +
		// PriceGrowth) to three decimals; the counter is cleared afterwards.
		for (int i = 0; i <= GamePlay.PriceLimit; i++) TowerCost.AddTurret(XmlTagsUnitType.grad);
		Assert.Equal(basePrice * (1 + GamePlay.PriceGrowth), TowerCost.GetTowerBuildCostByType(XmlTagsUnitType.rlauncher), 3);
		TowerCost.ClearTowerCounter();
	}
}
