using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of the instances of one prefab, created by ObjectPool. Instances are made one at a time,
/// when Get finds no free one, so each takes the prefab's values of that moment.
/// </summary>
public class ContainerPool
{
	private GameObject prefab;
	private int size;				// how many instances the pool may hold
	private bool growable;			// a growable pool adds ObjectPool.BufferStepValue places when it is full
	private float timeInterval;		// see ObjectPoolLimiter.TimeInterval
	private List<Container> items = new List<Container>();
	private Container last;			// the instance handed out last
	private float lastTime;			// when it was handed out

	public ContainerPool(GameObject prefab, int size, bool growable, float timeInterval)
	{
		this.prefab = prefab;
		this.size = size;
		this.growable = growable;
		this.timeInterval = timeInterval;
	}

	/// <summary>
	/// Hands out a free instance, making one if there is room. A full limited pool takes back the
	/// instance it handed out last and hands it out again; it returns null if that was less than
	/// timeInterval seconds ago.
	/// </summary>
	public Container Get()
	{
		for (int i = 0; i < this.items.Count; i++)
		{
			if (this.items[i].isInPool_AccessedFromObjectPoolOnly) return this.HandOut(this.items[i]);
		}

		if (this.items.Count >= this.size && this.growable) this.size += ObjectPool.BufferStepValue;
		if (this.items.Count < this.size) return this.HandOut(this.Create());

		if (this.last == null || Time.time - this.lastTime < this.timeInterval) return null;
		// The old owner may still hold it; it sees alive turn false.
		this.last.ReturnToPool();
		return this.HandOut(this.last);
	}

	private Container Create()
	{
		GameObject instance = (GameObject)Object.Instantiate(this.prefab);
		instance.transform.parent = ObjectPool.GetDummy();

		Container container = instance.GetComponent<Container>();
		if (container == null) container = instance.AddComponent<Container>();
		this.items.Add(container);
		container.Init_DontCallMeManually(this.prefab);
		return container;
	}

	private Container HandOut(Container container)
	{
		// Instances wait under the dummy, which is also moved around as a scratch transform; a handed-out
		// one goes under the pool's own transform at the origin, unless its Init parented it elsewhere.
		if (container.myTransform.parent == ObjectPool.GetDummy()) container.myTransform.parent = ObjectPool.myTransform;
		this.last = container;
		this.lastTime = Time.time;
		return container;
	}
}
