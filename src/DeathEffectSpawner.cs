/*
 * When its container is hibernated, spawns one pooled death effect at this object's position and
 * rotation and flings the effect's rigidbody if it has one. Nothing spawns when SpawnEnabled has
 * been cleared.
 */
using UnityEngine;

public class DeathEffectSpawner : ContainerComponent
{
    public GameObject EffectPrefab;

    public bool SpawnEnabled = true;

    public Vector3 SpawnDirection { get; set; }

    public override void Init_DontCallMeManually()
    {
        
    }

    public override void WakeUp_DontCallMeManually()
    {
        // Re-enabled each wake-up, since a silent removal switches it off; the last death's
        // direction is dropped.
        SpawnEnabled = true;
        SpawnDirection = Vector3.zero;
    }

	public override void Hibernate_DontCallMeManually()
	{
	    if (SpawnEnabled)
	    {
            Container container = ObjectPool.Get(EffectPrefab);
            if (container != null)
            {
                container.WakeUp(myTransform.position);
                container.myTransform.rotation = myTransform.rotation;
                var rigidbody = container.myGameObject.GetComponentInChildren<Rigidbody>();
                if (rigidbody != null)
                {
                    if (SpawnDirection == Vector3.zero)
                        SpawnDirection = new Vector3(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)).normalized;
                    SpawnDirection = (SpawnDirection * Random.Range(0.4f, 1.6f)).normalized;
                    // The impulse is 2 to 2.8 along the direction, plus a small random tumble
                    // about X and Z.
                    rigidbody.AddForce(SpawnDirection * Random.Range(2f, 2.8f), ForceMode.Impulse);
                    var randTorque = new Vector3(Random.Range(0.2f, 0.8f), 0f, Random.Range(0.2f, 0.8f));
                    rigidbody.AddTorque(randTorque, ForceMode.Impulse);
                }
            }
	    }
	}
}
