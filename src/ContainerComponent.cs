using UnityEngine;

/// <summary>
/// Base of every behaviour on a pooled object. The owning Container sets parentContainer and
/// myTransform, then drives the three calls below: Init once per instance, then WakeUp and
/// Hibernate in pairs.
/// </summary>
public abstract class ContainerComponent : MonoBehaviour
{
	[System.NonSerialized]
	public Container parentContainer;	// the pooled object this component belongs to

	[System.NonSerialized]
	public Transform myTransform;		// this component's own transform, not always the container's

	/// <summary>
	/// The pooled object this component belongs to.
	/// </summary>
	public Container ParentContainer { get { return this.parentContainer; } }

	/// <summary>
	/// Called by the pool once, when the object is created.
	/// </summary>
	public abstract void Init_DontCallMeManually();

	/// <summary>
	/// Called by the container when it wakes up; the component is enabled by then.
	/// </summary>
	public abstract void WakeUp_DontCallMeManually();

	/// <summary>
	/// Called by the container when it is disabled or returned to the pool after a wake-up.
	/// </summary>
	public abstract void Hibernate_DontCallMeManually();

	/// <summary>
	/// Returns the whole container, not only this component, to the pool.
	/// </summary>
	public void ReturnToPool()
	{
		this.parentContainer.ReturnToPool();
	}

	/// <summary>
	/// Name of the prefab an instance was made from: "Tank(Clone)" gives "Tank".
	/// </summary>
	public static string GetSourceName(string instanceName)
	{
		int clone = instanceName.IndexOf("(Clone)");
		if (clone < 0) return instanceName;
		return instanceName.Substring(0, clone);
	}
}
