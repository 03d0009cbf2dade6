/*
 * A pooled, destructible bridge with hit points. It swaps between an intact and a broken set of
 * renderers as damage drops it below half health. At destruction it raises BridgeDestroyed and
 * forces the wave path maps to refresh. Init caches both renderer sets, loads hit points from the
 * lowest kit and hides everything. WakeUp restores full hit points and shows the intact model.
 * Hibernate hides both sets again.
 */
using UnityEngine;

public class Bridge : HP 
{
    #region Event

    public event VoidEventHandler BridgeDestroyed;

    #endregion

    #region Private fields

    private Renderer[] _regularRenderers;
    private Renderer[] _brokenRenderers;
    private bool _broken;

    #endregion
    
    public override void Init_DontCallMeManually ()
	{
		base.Init_DontCallMeManually ();
		
		// Both lookups pass true, so renderers on inactive children are collected too; Hide and
		// Show can then switch every part regardless of its active state.
		this._regularRenderers = myTransform.Find("regular").GetComponentsInChildren<Renderer>(true);
		this._brokenRenderers = myTransform.Find("broken").GetComponentsInChildren<Renderer>(true);

		// setKit fills InitialHp, so it must run before WakeUp copies InitialHp into hp.
		setKit(GameSettings.settings.parsed_building_list[XmlTagsUnitType.bridge].minKit);
		
		Hide();
	}

	public override void WakeUp_DontCallMeManually ()
	{
		base.WakeUp_DontCallMeManually ();
		
		this.hp = InitialHp;
		this.armor = InitialArmor;
		this.Ablate = 0f;
		
		Show(false);
		_broken = false;
	}
    
	/// <summary>
	/// A value above zero just overwrites hp, with no broken-model check. Zero or below sends the
	/// bridge back to the pool and lets only the parent's own death effect spawner fire.
	/// </summary>
	public void SetHp(float theHp)
	{
		if(theHp <= 0) 
		{
			// GetComponentsInChildren includes the parent object itself, so its own spawner is
			// switched off here and switched back on just below.
			DeathEffectSpawner[] spawners = parentContainer.myGameObject.GetComponentsInChildren<DeathEffectSpawner>(true);
			foreach(DeathEffectSpawner spawner in spawners) 
			{
				spawner.SpawnEnabled = false;
			}
			
			parentContainer.myGameObject.GetComponent<DeathEffectSpawner>().SpawnEnabled = true;
			this.ReturnToPool();	
		}
		else 
		{
			this.hp = theHp;
		}
	}

	public override void Hibernate_DontCallMeManually ()
	{
		Hide();
		base.Hibernate_DontCallMeManually ();
	}
	
	private void Hide()
	{
		foreach(Renderer renderer in _regularRenderers)
		{
			renderer.enabled = false;
		}
		foreach(Renderer renderer in _brokenRenderers)
		{
			renderer.enabled = false;
		}
	}
	
	private void Show(bool theBroken)
	{
		foreach(Renderer renderer in _regularRenderers)
		{
			renderer.enabled = !theBroken;
		}
		foreach(Renderer renderer in _brokenRenderers)
		{
			renderer.enabled = theBroken;
		}
	}
	
	protected override void DeathCheck ()
	{
		base.DeathCheck ();
		
		// The _broken flag makes the swap happen once per life. For example, with InitialHp 100
		// the broken model appears at the first check where hp is 49.9 or lower.
		if(!_broken && this.hp < this.InitialHp * 0.5f)
		{
			_broken = true;
			Show(true);
		}
		
        // This check runs after the broken-model swap, so a bridge killed outright still switches
        // to the broken model before BridgeDestroyed fires.
        if (hp <= 0)
        {
            GlobalStats.Log(FlurryEvents.Game_DestroyBridge);
            if (BridgeDestroyed != null)
            {
                BridgeDestroyed();
            }
            Pathing.forceRefreshWaveMaps();
        }
	}

	/// <summary>
	/// The kit index selects the hit points from the bridge entry in the parsed building list.
	/// Armor and ablation are always zeroed, and current values reset to the new maxima.
	/// </summary>
	public override void setKit (int kit)
	{
		this.InitialHp = GameSettings.settings.parsed_building_list[XmlTagsUnitType.bridge].parsed_kit_list[kit].hp;
		this.InitialArmor = 0;
		
		this.Ablate = 0;
		
		this.hp = InitialHp;
		this.armor = InitialArmor;
	}
}
