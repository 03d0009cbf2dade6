using UnityEngine;

/// <summary>
/// Put on an object listed in ObjectPool.PoolLimiters to give objectPrefab a pool of a fixed size.
/// </summary>
public class ObjectPoolLimiter : MonoBehaviour
{
	public GameObject objectPrefab;		// the prefab whose pool is limited
	public int LimitedTo = 1;			// most objects of the prefab that exist at once
	public float TimeInterval;			// a full pool takes back its last object only once this many seconds have passed since it was handed out
}
