/*
 * Exercises the object pool in process. Each test starts from reset engine statics and an empty
 * hook log, and uses a prefab whose root and child both carry a logging part. It then drives Get,
 * WakeUp, Disable and ReturnToPool, and checks the log, which instances come back and what the
 * scene holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// In-process tests that touch the engine stand-in's statics run one after another.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>Records its hooks as "tag:hook" in one shared log.</summary>
public class RecordingPart : ContainerComponent
{
	/// <summary>
	/// Static, so every instance writes to one list; the constructor clears it, and the serial
	/// collection keeps other tests' hooks out of it.
	/// </summary>
	public static readonly List<string> Log = new List<string>();
	public string tag;
	public override void Init_DontCallMeManually() { Log.Add(tag + ":init"); }
	public override void WakeUp_DontCallMeManually() { Log.Add(tag + ":wake"); }
	public override void Hibernate_DontCallMeManually() { Log.Add(tag + ":hibernate"); }
}

[Collection("engine")]
public class PoolTests
{
	private readonly GameObject prefab;

	public PoolTests()
	{
		Engine.Reset();
		RecordingPart.Log.Clear();
		prefab = Prefab.Asset("Thing", g =>
		{
			Prefab.Add<RecordingPart>(g, "tag", "root");
			Prefab.Add<RecordingPart>(Prefab.Child(g, "Part"), "tag", "child");
		});
	}

	private void MakePool(params GameObject[] limiters)
	{
		Engine.Build(() => Prefab.Add<ObjectPool>(new GameObject("ObjectPool"), "PoolLimiters", limiters));
	}

	[Fact]
	public void GetWakeDisableReturnCallsEachHookOnceInOrder()
	{
		MakePool();
		Container c = ObjectPool.Get(prefab);
		c.WakeUp();
		c.Disable();
		c.ReturnToPool();
		Assert.Equal(new[] { "root:init", "child:init", "root:wake", "child:wake", "root:hibernate", "child:hibernate" }, RecordingPart.Log);
	}

	[Fact]
	public void ReturnedInstanceIsHandedOutAgain()
	{
		MakePool();
		Container first = ObjectPool.Get(prefab);
		first.WakeUp();
		Assert.NotSame(first, ObjectPool.Get(prefab));
		first.ReturnToPool();
		Assert.Same(first, ObjectPool.Get(prefab));
		// Four inits come from two parts on each of the two instances made before the return; the
		// third Get reuses the first instance and adds none.
		Assert.Equal(4, RecordingPart.Log.Count(e => e.EndsWith(":init")));
	}

	[Fact]
	public void LimitedPoolNeverHoldsMoreThanItsLimit()
	{
		var limiter = Prefab.Asset("ThingLimiter", g => Prefab.Add<ObjectPoolLimiter>(g, "objectPrefab", prefab, "LimitedTo", 2));
		MakePool(limiter);
		var handed = new List<Container>();
		for (int i = 0; i < 4; i++)
		{
			handed.Add(ObjectPool.Get(prefab));
			handed[i].WakeUp();
		}
		// Four Gets against a limit of 2 leave only two clones, so later Gets hand back woken
		// instances, and each one taken back logs a root hibernate.
		Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "Thing(Clone)"));
		Assert.Equal(2, handed.Distinct().Count());
		Assert.Equal(2, RecordingPart.Log.Count(e => e == "root:hibernate"));
	}
}
