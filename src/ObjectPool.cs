using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ObjectPool allows you to control how many objects will be allocated to memory.
/// Even if you'll request new object when there is no unused object (and the pool has reached specified limit of objects)
/// one of the existing objects will be reused.
/// 
/// For example: ObjectPool will be set to allow only 50 bullets for shotgun, in-game there is 50 bullets allocated
/// and you fire again. The last fired bullet will be reused.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public GameObject[] PoolLimiters;

	public int BufferStep = 50;		// increase allocated pool size by specified value

	private static ObjectPool inst;
	private Dictionary<GameObject, ContainerPool> containers;	// dictionary of containers
	private Dictionary<GameObject, ObjectPoolLimiter> limiters;	// dictionary of containers which has objects limited (singletons mostly)

	private static Transform dummyTransform; // system transform, root for all pooled objects
	private static Transform mytransform;	// pointer to transform.

	/// <summary>
	/// Instance of the ObjectPool class.
	/// </summary>
	public static ObjectPool Instance { get { return inst; } }

	/// <summary>
	/// Called in Awake
	/// </summary>
	private void Awake()
	{	
		// The last ObjectPool to wake becomes the static instance used by Get.
		inst=this;
		this.containers = new Dictionary<GameObject, ContainerPool>();
		// All pooled objects are parented under this Dummy child of the pool.
		ObjectPool.dummyTransform= new GameObject("Dummy").transform;
		ObjectPool.dummyTransform.parent=this.transform;
		ObjectPool.mytransform=this.transform;

		this.limiters = new Dictionary<GameObject, ObjectPoolLimiter>();
		if (this.PoolLimiters.Length>0)
		{
			for (int i=0; i<this.PoolLimiters.Length; i++)
			{
				// Null entries and objects without an ObjectPoolLimiter are skipped; for a
				// duplicate prefab only the first limiter counts.
				if (this.PoolLimiters[i]==null) continue;
				ObjectPoolLimiter poolLimiter=this.PoolLimiters[i].GetComponent<ObjectPoolLimiter>();
				if (poolLimiter!=null)
				{
					if (!this.limiters.ContainsKey(poolLimiter.objectPrefab))
						this.limiters.Add(poolLimiter.objectPrefab, poolLimiter);
				}
			}
		}
	}
	
	//===========================================
	// Public Interface
	//===========================================
	/// <summary>
	/// Gets the container for specified object from the pool.
	/// DONT USE CLONED OBJECTS AS PARAMETERS ! USE THE PREFABS ONLY !
	/// </summary>
	/// <param name="obj">Obj.</param>
	public static Container Get(GameObject obj)
	{
		// The null and Clone name checks run only in debug builds; in release a null prefab
		// reaches the dictionary lookup.
		if (Debug.isDebugBuild)
		{
			if (obj==null)
			{
				Debug.LogError("Requesting Container for null prefab.");
				return null;
			}
			if (obj.name.Contains("Clone"))
			{
				Debug.LogError("Using instance of the prefab as a key for pool. Use the prefab as a key only!");
			}
		}

		ContainerPool pool;
		// Pools are created lazily on first request for a prefab.
		if (!inst.containers.TryGetValue(obj, out pool))
		{
			ObjectPoolLimiter limiter=null;
			if (inst.limiters.TryGetValue(obj, out limiter))
			{
				// A limited prefab gets a fixed-size pool of LimitedTo objects; the false flag
				// keeps it from growing by BufferStep.
				pool=new ContainerPool(obj, limiter.LimitedTo, false, limiter.TimeInterval);
			}
			else
			{
				// Unlimited prefabs grow in steps of BufferStep.
				pool=new ContainerPool(obj, inst.BufferStep, true, 0f);
			}
			inst.containers.Add(obj, pool);
		}

		// Get can return null, so callers must check the result.
		Container container=pool.Get();
		if (container!=null) container.isInPool_AccessedFromObjectPoolOnly=false;

		if (container!=null)
		{
			// Scale is reset on every handout because a previous user may have changed it.
			container.myTransform.localScale=new Vector3(1,1,1);
			Const.ScaleChildren(1, container.myTransform, container.myTransform);
		}
		return container;
	}

	/// <summary>
	/// Clone the specified container to the pool.
	/// </summary>
	/// <param name="containerToClone">Container to clone.</param>
	public static Container Clone(Container containerToClone)
	{
		// A clone is simply a fresh object from the pool of the same prefab.
		return ObjectPool.Get(containerToClone.Prefab);
	}

	/// <summary>
	/// Gets the system root node.
	/// </summary>
	/// <returns>The dummy.</returns>
	public static Transform GetDummy()
	{
		return ObjectPool.dummyTransform;
	}

	/// <summary>
	/// Increase allocated pool size by specified value
	/// </summary>
	public static int BufferStepValue { get { return ObjectPool.inst.BufferStep; } }

	/// <summary>
	/// Pointer to MyTransform
	/// </summary>
	public static Transform myTransform { get { return mytransform; } }
}
