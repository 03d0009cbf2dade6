using UnityEngine;

/// <summary>
/// Root of one pooled instance of a prefab. It drives the lifecycle of every ContainerComponent
/// in the instance and gives quick access to its typed parts (null where the prefab has none).
/// While not alive the GameObject stays active, so coroutines go on, but the components and
/// the colliders on their objects are disabled; each component hides its own visuals.
/// </summary>
public class Container : MonoBehaviour
{
	public FriendlyStatuses FriendlyStatus;		// side of the object; ammo takes its shooter's
	public ContainerFlags Flags;				// ContainerFlags bits describing the object

	[System.NonSerialized]
	public bool isInPool_AccessedFromObjectPoolOnly;	// free to be handed out by the pool

	[System.NonSerialized]
	public GameObject myGameObject;

	[System.NonSerialized]
	public Transform myTransform;

	private ContainerComponent[] components;	// all components of the instance, root first, taken at creation
	private bool isAlive;

	public GameObject Prefab { get; private set; }

	/// <summary>
	/// True between WakeUp and Disable or ReturnToPool.
	/// </summary>
	public bool alive { get { return this.isAlive; } }

	public Shooter Shoot { get; private set; }
	public iHP HP { get; private set; }
	public iMove Move { get; private set; }
	public TowerController Tower { get; private set; }
	public UnitController Unit { get; private set; }
	public iAmmo Ammo { get; private set; }
	public ButtonBase Button { get; private set; }
	public ImageBase Image { get; private set; }
	public ImageObject ImageObject { get; private set; }
	public TextBox TextBox { get; private set; }
	public ObjectColorSelector Color { get; private set; }
	public AnimatedParticles Particles { get; private set; }
	public ClickedObject Clickable { get; private set; }
	public new DamageAnimation animation { get; private set; }

	/// <summary>
	/// Called by the pool once, right after the instance is made: caches the components, inits
	/// them root first and leaves the instance hibernated in the pool.
	/// </summary>
	public void Init_DontCallMeManually(GameObject prefab)
	{
		this.Prefab = prefab;
		this.myGameObject = this.gameObject;
		this.myTransform = this.transform;
		// Containers parented to this one later are not included.
		this.components = this.myGameObject.GetComponentsInChildren<ContainerComponent>(true);

		this.Shoot = this.Part<Shooter>();
		this.HP = this.Part<iHP>();
		this.Move = this.Part<iMove>();
		this.Tower = this.Part<TowerController>();
		this.Unit = this.Part<UnitController>();
		this.Ammo = this.Part<iAmmo>();
		this.Button = this.Part<ButtonBase>();
		this.Image = this.Part<ImageBase>();
		this.ImageObject = this.Part<ImageObject>();
		this.TextBox = this.Part<TextBox>();
		this.Color = this.Part<ObjectColorSelector>();
		this.Particles = this.Part<AnimatedParticles>();
		this.Clickable = this.Part<ClickedObject>();
		this.animation = this.Part<DamageAnimation>();

		for (int i = 0; i < this.components.Length; i++)
		{
			this.components[i].parentContainer = this;
			this.components[i].myTransform = this.components[i].transform;
		}
		for (int i = 0; i < this.components.Length; i++)
		{
			this.components[i].Init_DontCallMeManually();
		}

		this.SetEnabled(false);
		this.isInPool_AccessedFromObjectPoolOnly = true;
	}

	/// <summary>
	/// Wakes the container where it is. An alive container is not woken again.
	/// </summary>
	public void WakeUp()
	{
		if (this.isAlive) return;
		// Alive is set first: components check it inside their own wake-up.
		this.isAlive = true;
		this.SetEnabled(true);
		for (int i = 0; i < this.components.Length; i++)
		{
			this.components[i].WakeUp_DontCallMeManually();
		}
	}

	/// <summary>
	/// Wakes the container at a local position under its current parent.
	/// </summary>
	public void WakeUp(Vector3 localPosition)
	{
		this.myTransform.localPosition = localPosition;
		this.WakeUp();
	}

	/// <summary>
	/// Wakes the container as a child of parent, at the parent's origin.
	/// </summary>
	public void WakeUp(Transform parent)
	{
		this.WakeUp(parent, Vector3.zero);
	}

	/// <summary>
	/// Wakes the container as a child of parent, at a position local to it.
	/// </summary>
	public void WakeUp(Transform parent, Vector3 localPosition)
	{
		this.myTransform.parent = parent;
		this.WakeUp(localPosition);
	}

	/// <summary>
	/// Hibernates the container but keeps it with its owner, parent and position; it can be woken again.
	/// </summary>
	public void Disable()
	{
		if (!this.isAlive) return;
		// Cleared first, so a ReturnToPool from inside a hibernate does nothing more.
		this.isAlive = false;
		for (int i = 0; i < this.components.Length; i++)
		{
			this.components[i].Hibernate_DontCallMeManually();
		}
		this.SetEnabled(false);
	}

	/// <summary>
	/// Hibernates the container if it is alive and gives it back to the pool. Returning it twice does nothing.
	/// </summary>
	public void ReturnToPool()
	{
		if (this.isInPool_AccessedFromObjectPoolOnly) return;
		this.Disable();
		this.myTransform.parent = ObjectPool.GetDummy();
		this.isInPool_AccessedFromObjectPoolOnly = true;
	}

	public bool HasFlag(ContainerFlags flag)
	{
		return (this.Flags & flag) == flag;
	}

	public void SetFlag(ContainerFlags flag)
	{
		this.Flags |= flag;
	}

	public bool HasSameFlagsAs(Container other)
	{
		return this.Flags == other.Flags;
	}

	private T Part<T>() where T : class
	{
		for (int i = 0; i < this.components.Length; i++)
		{
			T part = this.components[i] as T;
			if (part != null) return part;
		}
		return null;
	}

	private void SetEnabled(bool on)
	{
		for (int i = 0; i < this.components.Length; i++)
		{
			this.components[i].enabled = on;
			Collider partCollider = this.components[i].collider;
			if (partCollider != null) partCollider.enabled = on;
		}
	}
}
