/*
 * Checks single tower, effect and rally point parts in process. The constructor resets engine,
 * settings and event statics and builds a pool with no limiters. Get and Call reach private fields
 * and methods by reflection. Gun assembles a container holding a tower controller and a child gun
 * with its ranking. Tests that swap static state put it back in finally, so later tests in the
 * serial collection start clean.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>In-process cases for the parts of towers, their rockets and effects, and the rally point.</summary>
[Collection("engine")]
public class TowerPartsTests
{
	private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public TowerPartsTests()
	{
		Engine.Reset();
		GameSettings.initialize(null);
		EventManager.reset();
		// A fresh pool with no limits, since several tests draw from ObjectPool.
		Engine.Build(() => Prefab.Add<ObjectPool>(new GameObject("ObjectPool"), "PoolLimiters", new GameObject[0]));
	}

	private static object Get(object target, string field)
	{
		return Prefab.Field(target.GetType(), field).GetValue(target);
	}

	private static object Call(object target, string method, params object[] args)
	{
		// Public is added so one helper reaches private and public methods alike.
		return target.GetType().GetMethod(method, Private | BindingFlags.Public).Invoke(target, args);
	}

	/// <summary>A tower's gun of that kind, on a container with a tower controller, at rank 1.</summary>
	private static T Gun<T>(XmlTagsUnitType type) where T : TowerGunController
	{
		var g = new GameObject("Tower");
		var container = g.AddComponent<Container>();
		container.myGameObject = g;
		container.myTransform = g.transform;
		typeof(Container).GetProperty("Tower").SetValue(container, g.AddComponent<TowerController>());
		var gun = Prefab.Add<T>(Prefab.Child(g, "Gun"), "UnitType", type);
		gun.parentContainer = container;
		gun.myTransform = gun.transform;
		Prefab.Set(gun, "ranking", new TurretRanking(gun));
		return gun;
	}

	[Fact]
	public void DraggingOffTheRallyCellsReleasesTheRallyPointAndOnThemDoesNot()
	{
		Cell[] before = RallyPoint.RallyCells;
		RallyPoint.RallyCells = new[] { new Cell(5, 5), new Cell(5, 6) };
		int released = 0;
		EventManager.RallyPointReleased += () => released++;
		var collider = new GameObject("Cell").AddComponent<BuildCellCollider>();
		try
		{
			// A drag onto 9 9, off the rally cells, must raise RallyPointReleased once; a drag
			// onto 5 6, one of them, must not raise it again.
			Prefab.Set(collider, "myCell", new Cell(9, 9));
			collider.OnTouchDrag(new TouchEventArgs());
			Assert.Equal(1, released);
			Prefab.Set(collider, "myCell", new Cell(5, 6));
			collider.OnTouchDrag(new TouchEventArgs());
			Assert.Equal(1, released);
		}
		finally { RallyPoint.RallyCells = before; }
	}

	[Fact]
	public void HitsLandOnTheObjectItselfOnceItsDamageReceiversAreGone()
	{
		var g = new GameObject("Unit");
		var hp = g.AddComponent<HP>();
		hp.myTransform = g.transform;
		var receiver = Prefab.Child(g, "DamageReceiver0").transform;
		Call(hp, "InitDamageReceivers");
		Assert.Same(receiver, hp.DamageReceiver);
		receiver.parent = null;
		Call(hp, "InitDamageReceivers");
		Assert.Same(g.transform, hp.DamageReceiver);
	}

	[Fact]
	public void DeselectingGivesEachRendererItsOwnMaterialBack()
	{
		var g = new GameObject("Tower");
		Prefab.Add<MeshRenderer>(g, "sharedMaterial", new Material(Shader.Find("Diffuse")) { name = "Steel" });
		Prefab.Add<MeshRenderer>(Prefab.Child(g, "Head"), "sharedMaterial", new Material(Shader.Find("Diffuse")) { name = "Glass" });
		var selector = Prefab.Add<ObjectColorSelector>(g, "SelectionMaterial", new Material(Shader.Find("VertexLit")) { name = "Selected" });
		selector.Init_DontCallMeManually();
		selector.Selected = true;
		selector.Selected = false;
		// Names are compared up to the first space, so any suffix on a copied material is ignored;
		// each renderer must be back on its own Steel or Glass.
		Assert.Equal(new[] { "Steel", "Glass" }, g.GetComponentsInChildren<Renderer>().Select(r => r.sharedMaterial.name.Split(' ')[0]));
	}

	[Fact]
	public void AnEffectWithoutAParticleSystemGoesStraightBackToThePool()
	{
		var prefab = Prefab.Asset("Effect", g => g.AddComponent<ParticleEffectController>());
		Container effect = ObjectPool.Get(prefab);
		effect.WakeUp();
		// With no particle system, WakeUp leaves the effect not alive, and the next Get hands back
		// that same instance.
		Assert.False(effect.alive);
		Assert.Same(effect, ObjectPool.Get(prefab));
	}

	[Fact]
	public void AStoppedStarterLeavesItsEffectsToTheirNextUser()
	{
		var effectPrefab = Prefab.Asset("Effect", g => { });
		var jetPrefab = Prefab.Asset("Jet", g =>
		{
			Prefab.Add<ParticleStarter>(g, "emitterPrefab", effectPrefab);
			// The single Emitter0 child gives the one effect read from ParticlesScript[0].
			Prefab.Child(g, "Emitter0");
		});
		Container jet = ObjectPool.Get(jetPrefab);
		jet.WakeUp();
		var starter = jet.myGameObject.GetComponent<ParticleStarter>();
		starter.StartEmit();
		Container own = ((Container[])Get(starter, "ParticlesScript"))[0];
		starter.StopEmit();
		Container other = ObjectPool.Get(effectPrefab);
		other.WakeUp();
		// After StopEmit the effect goes to its next user; returning the jet afterwards must leave
		// that user's effect alive.
		Assert.Same(own, other);
		jet.ReturnToPool();
		Assert.True(other.alive);
	}

	[Fact]
	public void AParticleWithoutAColourTransitionKeepsItsStartingColour()
	{
		var emitterObject = new GameObject("Emitter");
		// With the material animated and a zero transition time, one Update must leave the sprite
		// pure red.
		var emitter = Prefab.Add<AnimatedParticles>(emitterObject, "AnimateMaterial", true, "ColorTransitionTime", 0f,
			"StartingColor", Color.red, "EndingColor", Color.blue);
		emitter.myTransform = emitterObject.transform;
		var g = new GameObject("Particle");
		var particle = g.AddComponent<ParticleSprite>();
		particle.myTransform = g.transform;
		var sprite = new Sprite();
		Prefab.Set(particle, "parent", emitter, "sprite", sprite);
		particle.WakeUp_DontCallMeManually();
		particle.Update();
		Assert.Equal(new[] { 1f, 0f, 0f }, new[] { sprite.color.r, sprite.color.g, sprite.color.b });
	}

	[Fact]
	public void ARallyPointWokenAgainPowersTheSameRadiusAndHearsEachEventOnce()
	{
		var tiles = typeof(Map).GetField("_tiles", Private);
		var skills = typeof(GamePlay).GetProperty("SkillManager");
		object tilesBefore = tiles.GetValue(null), skillsBefore = skills.GetValue(null);
		try
		{
			// Map tiles and the skill manager become a 40 by 40 grid and a manager with RadiusBase
			// at its first level; both are put back in finally.
			tiles.SetValue(null, new TileCollection(40, 40));
			var skillManager = new SkillManager();
			// The base's radius skill at its first level: one cell more.
			var set = (System.Collections.Generic.List<Skill>)Get(skillManager, "_skillSet");
			set.First(s => s.title == SkillTitle.RadiusBase).level = SkillLevel.first;
			skills.SetValue(null, skillManager);
			var gate = Prefab.Asset("Gate", g => { });
			var prefab = Prefab.Asset("RallyPoint", g =>
			{
				Prefab.Add<RallyPoint>(g, "gatePrefab", gate);
				Prefab.Child(g, "Healthy").AddComponent<MeshRenderer>();
				Prefab.Child(g, "Broken").AddComponent<MeshRenderer>();
				Prefab.Child(g, "mine_shadow_h");
				Prefab.Child(g, "mine_shadow_v");
				Prefab.Child(g, "GatePosition");
			});
			Container rally = ObjectPool.Get(prefab);
			rally.WakeUp(new Vector3(10, 0, 10));
			// One frame lets the first wake finish before the return; waking the reused instance
			// again must not subscribe twice.
			Engine.Frame();
			rally.ReturnToPool();
			Assert.Same(rally, ObjectPool.Get(prefab));
			rally.WakeUp(new Vector3(10, 0, 10));
			// Radius 9 and the skill's 1: ten cells out is powered, eleven is not.
			Assert.True(Map.Tiles[20, 10].HasRadarPower);
			Assert.False(Map.Tiles[21, 10].HasRadarPower);
			Assert.Single(EventManager.onTowerCreate.GetInvocationList());
			Assert.Single(EventManager.OnRestoreGate.GetInvocationList());
		}
		finally
		{
			tiles.SetValue(null, tilesBefore);
			skills.SetValue(null, skillsBefore);
			EventManager.reset();
		}
	}

	[Fact]
	public void SearchCellsAreTheCellsAroundTheGunWithoutItsOwn()
	{
		var gun = new GameObject("Gun").AddComponent<UnitGunController>();
		Prefab.Set(gun, "coverageRadius", 1);
		Call(gun, "setupSearchCells");
		var cells = (Cell[])Get(gun, "searchCells");
		// Radius 1 gives the 3 by 3 block; without the gun's own cell, Cell.zero, eight remain.
		Assert.Equal(8, cells.Length);
		Assert.Equal(0, cells.Count(c => c == Cell.zero));
	}

	[Fact]
	public void AContinuousGunsRoundRunsOnItsOwnTimeFromTheFirstBarrel()
	{
		var gun = Gun<TowerContinuousGunController>(XmlTagsUnitType.grad);
		Prefab.Set(gun, "attackAnimations", new Animation[6], "bulletSpawnTransforms", new Transform[6],
			"currentActiveBulletSpawn", 1, "attackRoundsTimer", 0.1f);
		Call(gun, "attack", gun.parentContainer);
		Assert.Equal(2, Get(gun, "currentActiveBulletSpawn"));
		Assert.Equal(0.1f, Get(gun, "attackRoundsTimer"));
	}

	[Fact]
	public void ATowerWithoutAChevronShowsNoneAtRank2()
	{
		var gun = Gun<TowerGunController>(XmlTagsUnitType.spark);
		// Kit 2 on a spark's ranking; with no chevron on the tower, the field stays null.
		Prefab.Set(gun.Ranking, "kit", 2);
		gun.showChevron();
		Assert.Null(Get(gun, "chevron"));
	}
}
