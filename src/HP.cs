/*
 * Keeps the hit points and armor of a pooled game object, turns incoming typed damage into hp and
 * armor loss, and reports it through two floating BorderBar gauges, hit effects and delayed damage
 * popups. Init_DontCallMeManually creates the gauges and reads skill bonuses, and setKit fills hp,
 * armor and Ablate from the unit settings. WakeUp_DontCallMeManually then resets the per-life
 * counters and hides the gauges, so the gauges must exist before any wake-up. receiveDamage feeds
 * the combo totals and timers that Update counts down, and calls DeathCheck after each hit.
 * Hibernate_DontCallMeManually fires Death and then drops all of its subscribers.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using System.Globalization;

public class HP : ContainerComponent, iHP
{
    public GameObject HitEffectPrefab;
    /// <summary>
    /// Minimum number of seconds between hit effects. HitEffectTimer counts up in Update, and
    /// SpawnHitEffect fires only once the timer reaches this value.
    /// </summary>
    public float HitEffectSpawnDelay = 0.5f;
    public int HpBarSize = 50;
    public int ArmorBarSize = 50;
    /// <summary>
    /// Full-health values set by setKit. The gauges show hp and armor as fractions of these values.
    /// </summary>
    protected float InitialHp = 1f;
    protected float InitialArmor;
    /// <summary>
    /// Share of incoming hp damage that armor absorbs and loses; see receiveDamage.
    /// </summary>
    protected float Ablate;
    
    protected float HitEffectTimer;
    /// <summary>
    /// Seconds a gauge stays up after the last hit. The matching timers count down in UpdateHpBar
    /// and UpdateArmorBar.
    /// </summary>
    protected float HpBarOnscreenTime = 3f;
    protected float HpBarOnscreenTimer;
    protected float ArmorBarOnscreenTime = 3f;
    protected float ArmorBarOnscreenTimer;
    protected float hp;
    protected float armor;
    protected Vector2 borderScreenPosition;
    
    protected BorderBar _hpBorder;
    protected BorderBar _armorBorder;
    [SerializeField] private ShooterPriority _shooterPriority = ShooterPriority.DestructableParts;

    /// <summary>
    /// Every hit restarts DamagePopUpTimer at DamageComboTime. Hits that land within that window
    /// are therefore summed per type into the totals below, and shown as one popup when the timer
    /// runs out.
    /// </summary>
    protected float DamagePopUpTimer;
    protected float DamageComboTime = 0.5f;
    protected float TotalDamageKinetic;
    protected float TotalDamageExplosive;
    protected float TotalDamageEnergy;
    protected float ComboBonusFactor;
    /// <summary>
    /// Combo bonus built up over the current popup window. The whole of it is added to each new
    /// combo hit, and PopUpDamage resets it.
    /// </summary>
    protected float ComboDamage;
    protected float IgnoreArmorFactor;
    protected float VulnerabilityFactor;
    protected bool Vulnerable;

    /// <summary>
    /// Child transforms named DamageReceiver0, DamageReceiver1 and so on, or null when none is
    /// found.
    /// </summary>
    protected Transform[] DamageReceiverTransforms;

    protected bool AlwaysShowHPBar;
    protected bool NeverShowHPBar;
    
    public HP()
    {
    }

    public event VoidEventHandler Death;
  
    public Crosshair Crosshair { get; set; }

    /// <summary>
    /// HPColliderHolder lets an object be targeted only when this is true.
    /// </summary>
    public virtual bool CanGetCrosshair
    {
        get { return true; }
    }

    public bool isAlive { get; private set; }

    public ShooterPriority ShooterPriority
    {
        get { return _shooterPriority; }
    }

    public override void Init_DontCallMeManually()
    {
        CreateSprites();
        // The skill bonuses are read once at initialisation, not on every life.
        ComboBonusFactor = GamePlay.SkillManager.GetSkillBonus(SkillTitle.Combothree);
        IgnoreArmorFactor = GamePlay.SkillManager.GetSkillBonus(SkillTitle.IgnoreArmorKinetic);
        VulnerabilityFactor = GamePlay.SkillManager.GetSkillBonus(SkillTitle.VulnerabilityEnergy);
    }

    public override void WakeUp_DontCallMeManually()
    {
        isAlive = true;
        InitDamageReceivers();
        // Starting HitEffectTimer at the delay lets the first hit of a life spawn an effect at
        // once. Both gauges are hidden before an always-shown hp gauge is reopened.
        HitEffectTimer = HitEffectSpawnDelay;
        HpBarOnscreenTimer = 0f;
        ArmorBarOnscreenTimer = 0f;
        DamagePopUpTimer = 0f;
        _hpBorder.Hidden = true;
        _armorBorder.Hidden = true;
        if (AlwaysShowHPBar)
        {
            ShowHpBar();
        }
        ComboDamage = 0f;
        TotalDamageKinetic = 0f;
        TotalDamageExplosive = 0f;
        TotalDamageEnergy = 0f;
        borderScreenPosition = Vector2.zero;
        Vulnerable = false;
    }

    public override void Hibernate_DontCallMeManually()
    {
        // The bars are updated with isAlive already false. Death is invoked and then cleared, so
        // subscribers must register again for every life.
        isAlive = false;
        UpdateArmorBar();
        UpdateHpBar();
    	if (Death != null)
    	{
            Death();
        }
        Death = null;
        if (Crosshair != null)
        {
            Crosshair.RemoveCrosshair(this);
        }
        Crosshair = null;
        _hpBorder.Hidden = true;
        _armorBorder.Hidden = true;
    }

    public bool isVulnerable
    {
        set { Vulnerable = value;}
        get { return Vulnerable; }
    }

    void Update()
    {
        // The gauges follow the object only while its container's GameObject is active. The popup
        // and hit-effect timers keep running regardless.
        if (parentContainer.myGameObject.active)
        {
            UpdateHpBar();
            UpdateArmorBar();
        }
        // The popup fires DamageComboTime after the last hit, because each hit resets this timer.
        if (DamagePopUpTimer > 0f)
        {
            DamagePopUpTimer -= Time.deltaTime;
            if (DamagePopUpTimer <= 0f)
            {
                PopUpDamage();
            }
        }
        if (HitEffectPrefab != null)
        {
            HitEffectTimer += Time.deltaTime;
        }
        AdditionalUpdate();
    }

    /// <summary>
    /// Hook for subclasses, called at the end of every Update.
    /// </summary>
    protected virtual void AdditionalUpdate()
    {
        
    }

    private void CreateSprites()
    {
        var leftGo = new GameObject("HP Corner holder");
        leftGo.transform.parent = Sprites.Get(SpriteMaterials.GUI_Sprites1).transform;
        // Both gauges use HpBarSize+4 as their frame width. With the default of 50 that is 54,
        // which leaves a 46-unit middle.
        _hpBorder = new BorderBar(HpBarSize + 4, 7f, "Border HP", 10, Color.yellow);
        _armorBorder = new BorderBar(HpBarSize + 4, 7f, "Border Armor", 10, Color.blue);
    }

    /// <summary>
    /// The array length is the number of names from DamageReceiver0 to DamageReceiver5 that exist.
    /// Its entries are then looked up by index, from 0 up to that count.
    /// </summary>
    protected void InitDamageReceivers()
    {
        var maxDamageReceiverTransforms = 0;
        for (int i = 0; i < 6; i++)
        {
            var damageReceiverName = "DamageReceiver" + i;
            var damageReceiverTrans = myTransform.Find(damageReceiverName);
            if (damageReceiverTrans != null)
            {
                maxDamageReceiverTransforms++;
            }
        }
        DamageReceiverTransforms = maxDamageReceiverTransforms > 0 ? new Transform[maxDamageReceiverTransforms] : null;
        for (int i = 0; i < maxDamageReceiverTransforms; i++)
        {
            var damageReceiverName = "DamageReceiver" + i;
            var damageReceiverTrans = myTransform.Find(damageReceiverName);
            DamageReceiverTransforms[i] = damageReceiverTrans;
        }
    }

    /// <summary>
    /// Returns the first receiver, or the object's own transform when there is none; hit effects
    /// spawn at this point.
    /// </summary>
    public virtual Transform DamageReceiver
    {
        get 
        {
            return DamageReceiverTransforms != null ? DamageReceiverTransforms[0] : myTransform;
        }
    }

    /// <summary>
    /// Hit effects spawn even when hp is already gone, but everything else runs only while
    /// Floor(hp) is above 0, so an hp of 0.6 already counts as dead. The per-type totals and the
    /// animations use the raw damage, before combo and armor are applied.
    /// </summary>
    public virtual void receiveDamage(CastableEffectType Type, float damage)
    {
        SpawnHitEffect();
        if (Mathf.Floor(hp) > 0)
        {
            ShowHpBar();
            if (Mathf.Floor(armor) > 0)
            {
                ShowArmorBar();
            }
            InitDamageComboTimer();
            switch (Type)
            {
                case CastableEffectType.KineticDamage :
                    TotalDamageKinetic += damage;
                    if (parentContainer.animation != null)
                    {
                        parentContainer.animation.PlayDamageKinetic();
                    }

                    break;
                case CastableEffectType.ExplosiveDamage :
                    TotalDamageExplosive += damage;
                    if (parentContainer.animation != null)
                    {
                        parentContainer.animation.PlayDamageExplosive();
                    }

                    break;
                case CastableEffectType.EnergyDamage:
                case CastableEffectType.EnergyArmorDamage:
                case CastableEffectType.EnergyHPDamage:
                    TotalDamageEnergy += damage;
                    break;
            }
            // The combo bonus depends on the tile under the container. ComboDamage grows with each
            // hit and its whole sum is added each time. With a factor of 0.2, two 10-damage hits
            // on a Three tile deal 12 and then 14.
            var initialDamage = damage;
            var comboStatus = Map.Tiles[parentContainer.myTransform.position].ComboStatus;
            if (comboStatus == TileComboStatus.Two)
            {
                ComboDamage += initialDamage*ComboBonusFactor*0.5f;
                damage		+= ComboDamage;
            }
		    else if (comboStatus == TileComboStatus.Three)
		    {
                ComboDamage += initialDamage*ComboBonusFactor;
                damage		+= ComboDamage;
            }

            // armorDamage is the part that skips armor and is added back to the hp damage
            // afterwards. Kinetic hits let IgnoreArmorFactor of the damage through (0.25 of 12 is
            // 3), EnergyHPDamage lets all of it through, and EnergyArmorDamage hits armor only.
            float armorDamage = 0f;
            if (Type == CastableEffectType.KineticDamage)
            {
                armorDamage = IgnoreArmorFactor*damage;
                damage -= armorDamage;
            }
            else if (Type == CastableEffectType.EnergyHPDamage)
            {
                armorDamage = damage;
                damage = 0f;
            }
            else if (Type == CastableEffectType.EnergyArmorDamage)
            {
                armorDamage = 0f;
                armor = Mathf.Max(0f, armor - damage);
                damage = 0f;
                if (this is MainDestroyableHP || this is DestroyableObjectHp || this is DestructablePartsHP)
                {
                    armorDamage = damage;
                    damage = 0f;
                }
            }
            // Armor loses damage*Ablate, and whatever armor is left then absorbs that much damage.
            // For example, armor 20, Ablate 0.5 and damage 9 leave armor at 15.5 and 0 damage. If
            // the armor cannot cover damage*Ablate, it is set to zero and the full damage goes
            // through.
            if (damage > 0f && armor > 0f)
            {
                if (armor >= damage * Ablate)
                {
                    armor -= damage * Ablate;
                    damage = Mathf.Max(0f, damage - armor);
                }
                else
                {
                    armor = 0;
                }
            }
            damage += armorDamage;
            if (damage > 0f)
            {
                // The vulnerability bonus uses the raw damage from before the combo, and applies
                // only when some damage reaches hp.
                if (Vulnerable)
                {
                    damage += (initialDamage*VulnerabilityFactor);
                }
                hp -= damage;
            }
            
            DeathCheck();
        }
    }

    protected void SpawnHitEffect()
    {
        // Rate-limited by HitEffectTimer; the pooled effect is woken at DamageReceiver.
        if (HitEffectPrefab != null && HitEffectTimer >= HitEffectSpawnDelay)
        {
            HitEffectTimer = 0f;
            var container = ObjectPool.Get(HitEffectPrefab);
            if (container != null)
            {
                container.WakeUp(DamageReceiver.position);
            }
        }
    }

    /// <summary>
    /// Runs after every hit that found the object alive. On death it flushes pending popups at
    /// once, stops tweens on this object and plays an explosion sound chosen by unit type. The
    /// container is then returned to the pool.
    /// </summary>
    protected virtual void DeathCheck()
    {
        if (Mathf.Floor(hp) <= 0)
        {
            PopUpDamage();
            iTween.Stop(gameObject);

            if (parentContainer.Shoot != null)
            {
                switch (parentContainer.Shoot.UnitType)
                {
                    case(XmlTagsUnitType.hover) :      SoundManager.instance.fx.Play(SoundTrack.airbag_explosion);    break;
                    case(XmlTagsUnitType.tank) :
                    case(XmlTagsUnitType.kate) :
                    case(XmlTagsUnitType.digger) :     SoundManager.instance.fx.Play(SoundTrack.track_explosion);     break;
                    case(XmlTagsUnitType.BMP) :
                    case(XmlTagsUnitType.transport) :  SoundManager.instance.fx.Play(SoundTrack.large_explosion);     break;
                    default :                          SoundManager.instance.fx.Play(SoundTrack.light_explosion);     break;
                }
            }
            if (parentContainer.alive)
            {
                ReturnToPool();
            }
        }
    }

    /// <summary>
    /// Projects the object into the GUI camera's space through viewport coordinates and places the
    /// hp gauge 30 units above it. The gauge width is HpBarSize*hp/InitialHp, truncated, so 30 of
    /// 120 hp with a size of 50 gives 12. This method only moves the gauge; ShowHpBar is what
    /// unhides it.
    /// </summary>
    private void UpdateHpBar()
    {
        if (NeverShowHPBar)
            return;
        if (hp <= 0f)
        {
            if (!AlwaysShowHPBar)
                _hpBorder.Hidden = true;
        }
        else if (HpBarOnscreenTimer > 0f || AlwaysShowHPBar)
        {
            HpBarOnscreenTimer -= Time.deltaTime;

            
            Vector3 tempVector = CameraGame.Get().WorldToViewportPoint(myTransform.position);
            tempVector = CameraGUI.Get().ViewportToWorldPoint(tempVector);
            borderScreenPosition = new Vector2(Mathf.Round(tempVector.x), Mathf.Round(tempVector.y+30f));
            var hpValue = (int)(HpBarSize*hp/InitialHp);
            _hpBorder.SetPositionAndValue(new Vector3(borderScreenPosition.x, borderScreenPosition.y, 0f), hpValue);
        }
        else
        {
            if (!AlwaysShowHPBar)
                _hpBorder.Hidden = true;
        }
    }

    /// <summary>
    /// Uses the same projection as the hp gauge, but 37 units up, so the armor gauge sits above the
    /// hp gauge. A negative ratio is clamped to 0.
    /// </summary>
    private void UpdateArmorBar()
    {
        if (NeverShowHPBar)
            return;
        if (Armor <= 0f)
        {
            _armorBorder.Hidden = true;
        }
        else if ( ArmorBarOnscreenTimer > 0f)
        {
            ArmorBarOnscreenTimer -= Time.deltaTime;

            Vector3 tempVector = CameraGame.Get().WorldToViewportPoint(myTransform.position);
            tempVector = CameraGUI.Get().ViewportToWorldPoint(tempVector);
            borderScreenPosition = new Vector2(Mathf.Round(tempVector.x), Mathf.Round(tempVector.y + 37f));
            var armorValue = (int)(ArmorBarSize * armor / InitialArmor);
            armorValue = armorValue >= 0 ? armorValue : 0;
            _armorBorder.SetPositionAndValue(new Vector3(borderScreenPosition.x, borderScreenPosition.y, 0f), armorValue);
        }
        else
        {
            _armorBorder.Hidden = true;
        }
    }

    /// <summary>
    /// Restarts the display window and positions the gauge before making it visible.
    /// </summary>
    protected void ShowHpBar()
    {
        if (NeverShowHPBar)
            return;
        HpBarOnscreenTimer = HpBarOnscreenTime;
        UpdateHpBar();
        _hpBorder.Hidden = false;
    }

    private void ShowArmorBar()
    {
        if (NeverShowHPBar)
            return;
        ArmorBarOnscreenTimer = ArmorBarOnscreenTime;
        UpdateArmorBar();
        _armorBorder.Hidden = false;
    }

    private void InitDamageComboTimer()
    {
        DamagePopUpTimer = DamageComboTime;
    }

    /// <summary>
    /// Nothing is shown for player-owned objects or in the lightweight build. The combo popup reads
    /// '+N' followed by the Const.StringIdPts string and sits 14 units up. The summed raw damage is
    /// shown 28 units up, and both popups are translucent red. The counters are then cleared for
    /// the next window.
    /// </summary>
    private void PopUpDamage()
    {
        if (parentContainer.FriendlyStatus == FriendlyStatuses.Player) return;
        if (Main.IsLightweightVersion) return;

        Color popupColor = new Color(1f, 0f, 0f, 0.7f);
    	if (ComboDamage > 0f)
        {
            var message = "+" + ((int)ComboDamage).ToString(CultureInfo.InvariantCulture)+Strings.Get(Const.StringIdPts);
            Vector3 offSet = new Vector3(-5f, 14f);
            myGUI.HUD.ShowPopupStringMessage(message, myTransform.position, offSet, popupColor);
        }
	    var totalDamage = TotalDamageKinetic + TotalDamageExplosive + TotalDamageEnergy;
        if (totalDamage > 0)
	    {
            var message = ((int)totalDamage).ToString(CultureInfo.InvariantCulture);
	        Vector3 offSet = new Vector3(-5f, 28f);
	        myGUI.HUD.ShowPopupStringMessage(message, myTransform.position, offSet, popupColor);
	    }

	    TotalDamageKinetic = 0f;
        TotalDamageExplosive = 0f;
        TotalDamageEnergy = 0f;
        ComboDamage = 0f;
    }

    public float Hp
    {
        get {return hp;}
        set {hp = value;}
    }

    public float Armor
    {
        set { armor = value; }
        get { return armor; }
    }

    public void DebugInfo()
    {
        Debug.Log(parentContainer.Prefab.name+" HP :"+Hp+", armor:"+armor+", ablate:"+Ablate);
    }

    /// <summary>
    /// Loads full hp, armor and Ablate for the given kit index of this unit type and refills hp and
    /// armor. Objects without a Shoot component keep their current values.
    /// </summary>
    public virtual void setKit(int kit)
    {
        if (parentContainer.Shoot != null)
        {
            InitialHp = GameSettings.settings.parsed_unit_list[parentContainer.Shoot.UnitType].parsed_kit_list[kit].hp;
            hp = InitialHp;
            InitialArmor = GameSettings.settings.parsed_unit_list[parentContainer.Shoot.UnitType].parsed_kit_list[kit].armor;
            armor = InitialArmor;
            Ablate = GameSettings.settings.parsed_unit_list[parentContainer.Shoot.UnitType].parsed_kit_list[kit].ablate;
        }
    }

    /// <summary>
    /// Lets subclasses fire Death without the clearing that happens on hibernation.
    /// </summary>
    protected void RaiseDeathEvent()
    {
        if (Death != null)
            Death();
    }

    private delegate void DelegateVoidType(string val);
}
