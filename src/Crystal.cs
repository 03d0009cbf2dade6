/*
 * Implements a damageable crystal as a pooled iHP. Damage goes through receiveDamage, which spawns
 * a throttled hit effect, pays money to non-player owners and lowers Hp. The Hp setter truncates
 * to whole points and switches the visible mesh by health stage; at zero it raises Death and
 * returns the crystal to the pool. setKit replaces the default 100 base hit points and the money
 * factor with values from the game settings.
 */
using System.Globalization;
using UnityEngine;

public class Crystal : ContainerComponent, iHP
{
    #region static things
	public event VoidEventHandler Death;
	#endregion

    #region unity
    [SerializeField]
    private GameObject HitEffect;
    [SerializeField]
    private Renderer[] meshes;

    [SerializeField]
    private float initialHpFactor = 1f;
    [SerializeField]
    private float _hitEffectDelay = 1.5f;
    [SerializeField]
    private ShooterPriority _shooterPriority = ShooterPriority.Crystal;

    private float _moneyCollected = 0f;
    private float _moneyFactor = 0f;
    private int _currentMeshIndex = -1;
    private float _baseHp;
    private float _initialHp;
    private float _hp = 0f;
    private float _hitEffectTimer = 0f;

	public bool isAlive { get; private set; }

    public ShooterPriority ShooterPriority { get { return _shooterPriority; } }

    void Update()
    {
        _hitEffectTimer += Time.deltaTime;
    }

    public override void Init_DontCallMeManually()
    {
        _baseHp = 100f;
        _moneyFactor = 0.5f;
        // initialHpFactor is clamped to 0..1, so a crystal can start damaged but never above base:
        // a factor of 0.6 gives 60 Hp out of 100.
        _initialHp = _baseHp * Mathf.Clamp01(initialHpFactor);
    }

    public override void WakeUp_DontCallMeManually()
    {
        Hp = _initialHp;
        _currentMeshIndex = -1;
        _moneyCollected = 0f;
        isAlive = true;
    }

    public override void Hibernate_DontCallMeManually()
    {
        isAlive = false;
        HideMeshes();
        if (Crosshair != null)
            Crosshair.RemoveCrosshair(this);
        Crosshair = null;
        // Subscribers are dropped so that their handlers don't carry over to the next use of this
        // pooled crystal.
        Death = null;
    }
    #endregion

    #region HP methods

    public Transform DamageReceiver
	{
		get
		{
			return myTransform;
		}
	}
    
	public void receiveDamage(CastableEffectType Type, float damage)
	{
        SpawnHitEffect();

	    if (parentContainer.FriendlyStatus != FriendlyStatuses.Player)
	    {
	        // Only damage up to the remaining Hp counts. Payouts come in whole units and the
	        // fraction is kept: a kit cost of 10 on a base of 100 pays about 1 per 10 points
	        // taken.
	        _moneyCollected += _moneyFactor*(Mathf.Min(damage, _hp)/_baseHp);
	        if (_moneyCollected >= 1f)
	        {
	            int moneyCount = (int) _moneyCollected;
	            _moneyCollected -= moneyCount;
                myGUI.HUD.ShowPopupStringMessage("$" + moneyCount.ToString(CultureInfo.InvariantCulture), myTransform.position, Const.yellow);
	            GamePlay.DepositCash(moneyCount);
	        }
	    }

	    Hp -= damage;
	}

    void SpawnHitEffect()
    {
        if (HitEffect != null && _hitEffectTimer >= _hitEffectDelay)
        {
            _hitEffectTimer = 0f;
            Container hitEffect = ObjectPool.Get(HitEffect);
            if (hitEffect != null)
            {
                hitEffect.WakeUp(DamageReceiver);
            }
        }
    }

    void UpdateMesh()
    {
        if (meshes != null)
        {
            // A higher index means a healthier crystal. With 4 meshes and a base of 100, Hp 100
            // gives 4, clamped to 3; Hp 60 gives 2; Hp 24 gives 0.
            int index = Mathf.Clamp((int)((_hp / _baseHp) * meshes.Length), 0, meshes.Length - 1);
            if (index != _currentMeshIndex)
            {
                if (_currentMeshIndex != -1)
                {
                    // Pushing the timer past the delay forces a hit effect on every stage change
                    // after the first.
                    _hitEffectTimer = _hitEffectDelay + 1f;
                    SpawnHitEffect();
                }
                _currentMeshIndex = index;
                ShowMesh(_currentMeshIndex);
            }
        }
    }

    void ShowMesh(int index)
    {
        if (meshes != null && index < meshes.Length)
        {
            for (int i = 0; i < meshes.Length; i++)
            {
                if (meshes[i] != null)
                {
                    meshes[i].enabled = (i == index);
                }
            }
        }
    }

    void HideMeshes()
    {
        if (meshes != null)
        {
            for (int i = 0; i < meshes.Length; i++)
            {
                if (meshes[i] != null)
                {
                    meshes[i].enabled = false;
                }
            }
        }
    }

    public float Hp
	{
		get
		{
			return _hp;
		}
		set
		{
			// Truncates to whole points: 99.7 becomes 99, and anything under 1 counts as zero and
			// kills the crystal.
			_hp = (int)value;
            if (_hp > 0)
            {
                UpdateMesh();
            }
            else
			{
				if (Death != null)
				{
					Death();
				}
                // Same forcing as in UpdateMesh, so death shows a hit effect regardless of the
                // throttle.
                _hitEffectTimer = _hitEffectDelay + 1f;
                SpawnHitEffect();
                ReturnToPool();
			}
		}
	}

	public float Armor
	{
		get
		{
			return 0;
		}
		set
		{
		}
	}
	
	public bool isVulnerable
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

    // installs characteristics of unit depending on given kit
    public void setKit(int kit)
    {
        _moneyFactor = GameSettings.settings.parsed_building_list[XmlTagsUnitType.crystal].parsed_kit_list[kit].cost;
        _baseHp = GameSettings.settings.parsed_building_list[XmlTagsUnitType.crystal].parsed_kit_list[kit].hp;
        _initialHp = _baseHp * Mathf.Clamp01(initialHpFactor);
    }

    public Crosshair Crosshair { get; set; }

    public bool CanGetCrosshair
    {
        get
        {
            return true;
        }
    }


    #endregion
}
