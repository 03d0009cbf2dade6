/*
 * Keeps a single range-marker object taken from the pool in Init, and lets static callers size it,
 * move it and hide it. Init must have run before any static method is used, because they all reach
 * the marker through the static field. SetPosition wakes the marker if it is not alive, and Hide
 * disables it.
 */
using UnityEngine;

public class RangeMarker : ContainerComponent
{
    private static Container inst;

    public GameObject RangeMarkerPrefab;

    public override void Init_DontCallMeManually()
    {
        inst = ObjectPool.Get(RangeMarkerPrefab);
    }

    public override void WakeUp_DontCallMeManually()
    {
        
    }

    public override void Hibernate_DontCallMeManually()
    {
        
    }

	public static void SetRange(int range)
	{
	    // The marker covers the centre cell plus range cells on each side: a range of 3 gives a 7
	    // by 7 scale.
	    float size = 1 + 2 * range;
		inst.myTransform.localScale = new Vector3(size, 1, size);
	}

	public static void SetPosition(Vector3 pos)
	{
        if (!inst.alive)
            inst.WakeUp();
		// Lifts the marker 0.1 above the given point, so it is drawn just over the ground.
		inst.myTransform.position = new Vector3(pos.x, pos.y + 0.1f, pos.z);
	}

    public static void Hide()
    {
        inst.Disable();
    }
}
