/*
 * The abstract weapon behind towers and armed units. Init finds the "Head" transform on the
 * parent, collects the BulletSpawn children and their animations, and decides whether the type is
 * a tower. Every frame, Update turns toward the current target and counts down the volley
 * cooldown, then calls SearchTarget. SearchTarget either picks a new target, starting an iTween
 * turn that pauses Update until it ends, or attacks while the same target is still chosen. Each
 * attack fires one barrel, spaced by attackRoundsInterval; after the last barrel, the full attack
 * interval must pass. Derived types supply searchTarget and ranking, and this class only reads
 * fields such as damage, attackInterval, coverageRadius and effects.
 */
using System;
using UnityEngine;

public abstract class Shooter : ContainerComponent
{
    #region Prefabs for the script

    public GameObject ammoPrefab;
    /// <summary>
    /// Used instead of ammoPrefab in the lightweight version when it is set.
    /// </summary>
    public GameObject liteAmmoPrefab;
    /// <summary>
    /// Pooled by showRangeMarker; without it no marker is shown.
    /// </summary>
    public GameObject rangeMarkerPrefab;

    #endregion

    #region UnitParameters

    /// <summary>
    /// shoot does nothing while this is null. Before each shot it is scaled in place by
    /// setDamageEffectFactor.
    /// </summary>
    protected CastableEffect[] effects;
    /// <summary>
    /// The marker currently shown, or null when it is hidden.
    /// </summary>
    protected Container rangeMarker;

    /// <summary>
    /// Set to true by FindType for tower types; it chooses between the building and unit paths in
    /// ComposeXmlRequestStringForParam.
    /// </summary>
    public bool isTowerTurret = false;
    public XmlTagsUnitType UnitType = XmlTagsUnitType.NO_TYPE;

    protected float damage;
    protected float damageBonus;
    /// <summary>
    /// Reset to 0 on each wake-up; getFullAttackInterval adds it as a fraction of the base attack
    /// rate.
    /// </summary>
    protected float firerateBonus;
    protected float skillBonusDamageFactor = 0;
    /// <summary>
    /// Holds the frenzy skill bonus between the FrenzyStarted and FrenzyEnded events, and 0
    /// otherwise.
    /// </summary>
    protected float frenzyDamageFactor = 0;
    protected float buffBaseFactor = 0;
	
    #endregion

    #region working with target and Exp

    protected Container curTarget;

    /// <summary>
    /// Seconds until the next volley may start; Update returns early while it is positive.
    /// </summary>
    protected float fireCooldown;
    /// <summary>
    /// Seconds between barrels within one volley.
    /// </summary>
    public float attackRoundsInterval = 0.5f;
    /// <summary>
    /// An attack happens only while this is below zero; -1 means ready.
    /// </summary>
    protected float attackRoundsTimer;
    /// <summary>
    /// Zero or less turns off both the per-frame aiming and the turn tween; larger values make the
    /// turn slower.
    /// </summary>
    public float rotateSpeed = 1.2f;

    protected Transform headTransform;

    protected Transform[] bulletSpawnTransforms;
    protected Animation[] attackAnimations;

    /// <summary>
    /// Index of the barrel that fires next; it wraps to 0 after the last barrel.
    /// </summary>
    protected int currentActiveBulletSpawn = 0;
    protected int barrels;
    /// <summary>
    /// While true, Update does nothing at all; iTweenRotationFinished clears it when the turn ends.
    /// </summary>
    protected bool lookingManeuverInProgress = false;

    #endregion


    protected abstract Container searchTarget();


    /// <summary>
    /// Base seconds per full volley, before firerateBonus.
    /// </summary>
    protected float attackInterval = 1;        //1 second per attack

    protected int coverageRadius = 1;// in cells

    /// <summary>
    /// Built lazily by DefaultCoverage, holding offsets relative to the shooter's cell.
    /// </summary>
    protected Cell[] searchCells = null;

    public Cell CurrentCell
    {
        // Built from the transform on every read, so it follows the shooter as it moves.
        get { return new Cell(myTransform); }
    }

    #region Container methods realization
    public override void Init_DontCallMeManually()
    {
        // The parent must have a child named "Head", because the lookup result is used without a
        // null check.
        headTransform = myTransform.parent.Find("Head").gameObject.transform;
        InitBulletSpawnPoints();
        FindType();
    }

    public override void WakeUp_DontCallMeManually()
    {
        skillBonusDamageFactor = GamePlay.SkillManager.GetSkillBonusDamageFactor(UnitType);
        myTransform.localEulerAngles = Vector3.zero;
        // -1 lets the first Update search for a target right away.
        fireCooldown = -1;
        attackRoundsTimer = -1;
        curTarget = null;
        lookingManeuverInProgress = false;
        damageBonus = 0;
        firerateBonus = 0;

        //reset animations
        if (attackAnimations != null)
        {
            for (int i = 0; i < attackAnimations.Length; i++)
            {
                if (attackAnimations[i] != null)
                {
                    attackAnimations[i].Rewind();
                }
            }
        }
        // Added on every wake-up and removed in Hibernate, so the pair must stay matched.
        EventManager.FrenzyStarted += SetFrenzyFactor;
        EventManager.FrenzyEnded += ResetFrenzyFactor;

        PlaySpawnSound();
    }

    private void PlaySpawnSound()
    {
        // LENGTH is used as the "no sound" value; only four unit types have a build sound.
        SoundTrack sound = SoundTrack.LENGTH;
        switch (this.UnitType)
        {
            case XmlTagsUnitType.diz:
                sound = SoundTrack.Tower_BuiltEnergy;
                break;
            case XmlTagsUnitType.rlauncher:
                sound = SoundTrack.Tower_BuiltRocket;
                break;
            case XmlTagsUnitType.radar:
                sound = SoundTrack.Tower_BuiltRadar;
                break;
            case XmlTagsUnitType.spark:
                sound = SoundTrack.Tower_BuiltKinetic;
                break;
        }

        if(sound != SoundTrack.LENGTH)
            SoundManager.instance.speech.Play(sound);
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Stops any turn in progress. lookingManeuverInProgress is then cleared on the next
        // wake-up, not here.
        iTween.Stop(gameObject);
        hideRangeMarker();
        EventManager.FrenzyStarted -= SetFrenzyFactor;
        EventManager.FrenzyEnded -= ResetFrenzyFactor;
    }
    #endregion
    void SetFrenzyFactor()
    {
        frenzyDamageFactor = GamePlay.SkillManager.GetSkillBonus(SkillTitle.FrenzyBase);
    }

    void ResetFrenzyFactor()
    {
        frenzyDamageFactor = 0;
    }

    /// <summary>
    /// Counts the children named BulletSpawn0 to BulletSpawn5, then fills the arrays with
    /// BulletSpawn0 up to BulletSpawn(barrels-1). It therefore expects the names to run from 0
    /// without gaps.
    /// </summary>
    void InitBulletSpawnPoints()
    {
        barrels = 0;
        for (int i = 0; i < 6; i++)
        {
            string bulletSpawnName = "BulletSpawn" + i;
            Transform bulletSpawn = myTransform.Find(bulletSpawnName);
            if (bulletSpawn != null)
            {
                barrels++;
            }
        }
        bulletSpawnTransforms = new Transform[barrels];
        attackAnimations = new Animation[barrels];
        for (int i = 0; i < barrels; i++)
        {
            string bulletSpawnName = "BulletSpawn" + i;
            Transform bulletSpawn = myTransform.Find(bulletSpawnName);
            bulletSpawnTransforms[i] = bulletSpawn;
            // A spawn point may have no Animation; attack checks each entry for null.
            attackAnimations[i] = bulletSpawn.gameObject.animation;
        }
    }

    #region base methods

    public void SetBuffBaseBonus(float factor)
    {
        buffBaseFactor = factor;
    }

    protected virtual void Update()
    {
        if (lookingManeuverInProgress)
        {
            return;
        }

        // Aims straight at the target's damage receiver each frame. The body is turned first, and
        // the head then copies only its yaw.
        if (curTarget != null && rotateSpeed > 0)
        {
            myTransform.LookAt(curTarget.HP.DamageReceiver);
            
            // These ground vehicles keep only the yaw, so their guns do not tilt up or down.
            if (UnitType == XmlTagsUnitType.tank || UnitType == XmlTagsUnitType.BMP || UnitType == XmlTagsUnitType.hover)
            {
                myTransform.localEulerAngles = new Vector3(0, myTransform.localEulerAngles.y, 0);
            }
            headTransform.eulerAngles = new Vector3(0, myTransform.eulerAngles.y, 0);
        }

        // The cooldown counts down even while aiming, but the barrel timer only counts down once
        // the cooldown has run out.
        fireCooldown -= Time.deltaTime;
        if ( fireCooldown > 0 )
        {
            return;
        }

        attackRoundsTimer -= Time.deltaTime;

        SearchTarget();
        additionalUpdate();
    }

    void FixedUpdate()
    {

    }

    void LateUpdate()
    {

    }
	
	/// <summary>
	/// When no target is held, it picks one and starts a turn toward it; the first shot comes on a
	/// later call. When a target is held, it chooses again, and attacks only if the same target
	/// comes back and the barrel timer has run out. Any other result drops the target and resets
	/// the volley, so the next call picks it up again with a new turn.
	/// </summary>
	void SearchTarget()
	{
		if (curTarget == null)
        {
		    curTarget = searchTarget();

            if(curTarget != null && rotateSpeed > 0)
            {
                Vector3 toNewPos = curTarget.myTransform.position - myTransform.position;
                float angleToTurn = Vector3.Angle(myTransform.forward, toNewPos);
            
                // The turn time grows with the angle: rotateSpeed 1.2 and a 90-degree turn give
                // 1.2·90/360 = 0.3 seconds.
                float time = rotateSpeed * angleToTurn / 360f;
                // The oncomplete and onupdate entries name the iTween methods below; iTween calls
                // them by these names.
                iTween.LookTo(gameObject, iTween.Hash("looktarget", curTarget.HP.DamageReceiver.position, "time", time, "easetype", "easeInCubic", "oncomplete", "iTweenRotationFinished", "onupdate", "iTweenUpdate"));
                lookingManeuverInProgress = true;
            }
        }
        else
        {
            Container selectedTarget = searchTarget();
            if (selectedTarget == curTarget)
            {
                if (attackRoundsTimer < 0)
                {
                    attack(curTarget);
                }
            }
            else
            {
                curTarget = null;
                attackRoundsTimer = -1;
                currentActiveBulletSpawn = 0;
            }
        }
	}
	
    protected virtual void additionalUpdate()
    { }

    public virtual void experienceIncrease(float _damage)
    {
        //do nothing if not override this method
    }

    /// <summary>
    /// Fires the current barrel and moves on to the next. For example, with 2 barrels and
    /// attackRoundsInterval 0.5, barrel 0 fires and the timer is set to 0.5; half a second later
    /// barrel 1 fires, the index wraps to 0, fireCooldown becomes the full attack interval and the
    /// timer returns to -1.
    /// </summary>
    protected virtual void attack(Container curTarget)
    {
        if (curTarget == null) {
            return;
        }
        
        // Targets whose HP is a bridge, crystal or destructible object give no experience; all
        // others add the base damage.
        if (!(curTarget.HP is Bridge)
            && !(curTarget.HP is Crystal)
            && !(curTarget.HP is DestructablePartsHP)
            && !(curTarget.HP is DestroyableObjectHp)
            && !(curTarget.HP is MainDestroyableHP)
        )
        {
            experienceIncrease(getBaseDamage());
        }

        if (currentActiveBulletSpawn==0)
        {
            attackRoundsTimer = attackRoundsInterval;
        }
        // The bounds check keeps the animation lookup safe when there are fewer animations than
        // the barrel index.
        if(attackAnimations != null && attackAnimations.Length > currentActiveBulletSpawn)
        {
            Animation attackAnim = attackAnimations[currentActiveBulletSpawn];
            if (attackAnim != null && !attackAnim.isPlaying)
            {
                attackAnim.Play();
            }
        }
        shoot();
        attackRoundsTimer = attackRoundsInterval;
        
        currentActiveBulletSpawn++;
        if (currentActiveBulletSpawn >= bulletSpawnTransforms.Length)
        {
            currentActiveBulletSpawn = 0;
            fireCooldown = getFullAttackInterval();
            attackRoundsTimer = -1;
        }
        
    }

    /// <summary>
    /// Spawns one pooled projectile from the current barrel toward curTarget. Its friendly status
    /// is copied from the parent container.
    /// </summary>
    protected virtual void shoot()
    {
        var prefabToShoot = ammoPrefab;
        if (Main.IsLightweightVersion && liteAmmoPrefab != null)
            prefabToShoot = liteAmmoPrefab;

        // The test is on ammoPrefab, so liteAmmoPrefab alone does not allow a shot.
        if (ammoPrefab != null && effects != null)
        {
            Container ammoPrefabContainer = ObjectPool.Get(prefabToShoot);
            if (ammoPrefabContainer.Ammo != null)
            {
                // Scales the shared effects array by 1 + getDamageBonus and the planet bonus
                // before they are handed to the projectile.
                CastableEffect.setDamageEffectFactor(effects, 1.0f + getDamageBonus(), GetPlanetBonus());
                ammoPrefabContainer.WakeUp();
                ammoPrefabContainer.FriendlyStatus = parentContainer.FriendlyStatus;
                ammoPrefabContainer.Ammo.shoot(curTarget, effects, bulletSpawnTransforms[currentActiveBulletSpawn]);

                // In the lightweight version, a sound plays only after the shared delay counter
                // passes the threshold. The modulo keeps the remainder: with a threshold of 0.3
                // and a counter of 0.35, the counter drops to 0.05.
                if (Main.IsLightweightVersion && SoundManager.LightVersionCurrentSoundDelay > SoundManager.LightVersionSoundDelay)
                {
                    PlayShootSound();
                    SoundManager.LightVersionCurrentSoundDelay %= SoundManager.LightVersionSoundDelay;
                }
            }
            else
            {
                // A pooled object without an Ammo component is returned unused.
                ammoPrefabContainer.ReturnToPool();
            }
        }
    }

    /// <summary>
    /// Several unit types share a track; types not listed map to LENGTH and stay silent.
    /// </summary>
    private void PlayShootSound()
    {
        SoundTrack sound;
        switch (this.UnitType)
        {
            case XmlTagsUnitType.spark:
                sound = SoundTrack.kinetic_simple;
                break;
            case XmlTagsUnitType.minigun:
                sound = SoundTrack.kinetic_machine_gun;
                break;
            case XmlTagsUnitType.mortar:
                sound = SoundTrack.kinetic_howitzer;
                break;
            case XmlTagsUnitType.rlauncher:
                sound = SoundTrack.rocket_simple;
                break;
            case XmlTagsUnitType.grad:
                sound = SoundTrack.rocket_volley;
                break;
            case XmlTagsUnitType.topol:
                sound = SoundTrack.rocket_ballistic;
                break;
            case XmlTagsUnitType.diz:
                sound = SoundTrack.decelerate_simple;
                break;
            case XmlTagsUnitType.dizplus:
                sound = SoundTrack.decelerate_armour;
                break;
            case XmlTagsUnitType.panic:
                sound = SoundTrack.decelerate_armour;
                break;
            case XmlTagsUnitType.buggy:
            case XmlTagsUnitType.hover:
                sound = SoundTrack.rocket_simple;
                break;
            case XmlTagsUnitType.tank:
                sound = SoundTrack.kinetic_howitzer;
                break;
            case XmlTagsUnitType.BMP:
                sound = SoundTrack.kinetic_simple;
                break;
            default:
                sound = SoundTrack.LENGTH;
                break;
        }
        if(sound != SoundTrack.LENGTH)
            SoundManager.instance.fx.Play(sound);
    }

    public virtual CastableEffect[] getEffects()
    {
        return effects;
    }
    /// <summary>
    /// The base returns 0, so the effect factor is 1 and getFullDamage equals the base damage
    /// unless a derived type overrides this.
    /// </summary>
    protected virtual float getDamageBonus()
    {
        return 0;
    }

    #endregion base methods

    /// <summary>
    /// Given in cells from the centre, and used to size the range marker as 1 + 2·Range cells.
    /// </summary>
    public int Range
    {
        get
        {
            return coverageRadius;
        }
    }

    public abstract float Experience { get; set; }

    public abstract int Rank { get; set; }

    public abstract TurretRanking Ranking { get; }

    public abstract void SetGunKit(int kit);

    /// <summary>
    /// Built on first read and cached, so a later change to coverageRadius has no effect unless
    /// searchCells is cleared.
    /// </summary>
    public virtual Cell[] DefaultCoverage
    {
        get
        {
            if (searchCells == null)
            {
                setupSearchCells();
            }
            return searchCells;
        }
    }

    #region get & set attack potential

    public float getBaseDamage()
    {
        return damage;
    }
 
    /// <summary>
    /// Base damage plus its bonus share: 10 with a bonus of 0.5 gives 15.
    /// </summary>
    public float getFullDamage()
    {
        float baseDamage = getBaseDamage();
        return baseDamage + baseDamage * (getDamageBonus());
    }

    public float getBaseAttackInterval()
    {
        return attackInterval;
    }
    
    /// <summary>
    /// Adds the bonus to the attack rate, not to the interval. A 2 s interval with a firerateBonus
    /// of 0.5 gives 0.5 → 0.75 attacks per second, or about 1.33 s. A bonus of -1 makes the divisor
    /// zero, which gives infinity in float arithmetic.
    /// </summary>
    public float getFullAttackInterval()
    {
        float attacksPerSecond = 1f / getBaseAttackInterval();
        float interval = 1f / (attacksPerSecond + attacksPerSecond * (firerateBonus));
        return interval;
    }

    public void SetDamageBonus(float bonus)
    {
        damageBonus = bonus;
    }

    public void SetFirerateBonus(float bonus)
    {
        firerateBonus = bonus;
    }

    #endregion get & set attack potential

    /// <summary>
    /// The first pass puts in-radius offsets into a square grid and counts them in k. The second
    /// pass copies the filled slots into an exact-size array in grid order. Radius 1 keeps all 8
    /// neighbours, since each diagonal is at about 1.41 &lt; 1.5. Radius 2 keeps 25 - 1 - 4 = 20
    /// cells, because the four corners are at about 2.83.
    /// </summary>
    protected void setupSearchCells ()
    {
		int coverageSize = coverageRadius * 2 + 1;
		Cell[] coverageMap = new Cell[coverageSize * coverageSize];
		int k = 0;
		for (int i = -coverageRadius; i <= coverageRadius; i++)
                     {
			for (int j = -coverageRadius; j <= coverageRadius; j++)
                                          {
				Cell testCell = new Cell(i, j);
				// The centre is not counted, as it is not kept below.
				if (isCellInRadius(testCell, coverageRadius) && testCell != Cell.zero) {
					int gridX= i + coverageRadius;
					int gridZ = j + coverageRadius;
					coverageMap[gridX*coverageSize+gridZ] = testCell;
					k ++;
				}
			}
		}
		searchCells = new Cell[k];
		int index = 0;
		for (int i = 0; i < coverageMap.Length; i++)
                     {

			if (coverageMap[i] != Cell.zero)
                  {
				searchCells[index] = coverageMap[i];
				index++;
			}
		 }
	}

    /// <summary>
    /// The test is strictly less than: at radius 1, an offset exactly 1.5 away would not count.
    /// </summary>
    private bool isCellInRadius(Cell testCell, int testRadius)
    {
       //this algorithm add a little more area to radius coverage to eliminate blank spaces when turret radius is > 2
       float distanceDelta = testRadius + 0.5f;
       float distance = Mathf.Sqrt(testCell.x * testCell.x + testCell.z * testCell.z);
       return (distance < distanceDelta);
    }

    #region iTween methods

    /// <summary>
    /// Called by iTween when the turn ends, which lets Update run again.
    /// </summary>
    public void iTweenRotationFinished()
    {
        lookingManeuverInProgress = false;
    }

    /// <summary>
    /// Called by iTween on each step of the turn: it clears roll and keeps the head's yaw matched
    /// to the body.
    /// </summary>
    public void iTweenUpdate()
    {
        myTransform.eulerAngles = new Vector3 (myTransform.eulerAngles.x, myTransform.eulerAngles.y,  0);

        if (headTransform != null )
            headTransform.eulerAngles = new Vector3(headTransform.eulerAngles.x, myTransform.eulerAngles.y, headTransform.eulerAngles.z);
        else
            iTween.Stop(gameObject);
    }
    #endregion


    /// <summary>
    /// Only ever sets the flag to true. Types not listed keep the value set on the component.
    /// </summary>
    private void FindType()
    {
        switch (UnitType)
        {
            case XmlTagsUnitType.spark:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.minigun:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.mortar:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.rlauncher:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.grad:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.topol:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.diz:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.dizplus:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.panic:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.radar:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.coordinator:
                isTowerTurret = true;
                break;
            case XmlTagsUnitType.amplifier:
                isTowerTurret = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the query path for one parameter. For a tower of type spark at rank 2, it gives
    /// building_list/building[title="spark"]/kit_list/kit[level="2"]/ followed by the parameter
    /// name. For units the rank is ignored.
    /// </summary>
    protected string ComposeXmlRequestStringForParam(XmlTagsShooterParameter param, int rank)
    {
        string composedRequestString;
        if (isTowerTurret)
        {
		    composedRequestString = "building_list/building[title=\"" + UnitType.ToString() + "\"]/kit_list/kit[level=\"" + rank + "\"]/";
        }
        else
        {
		    composedRequestString = "unit_list/unit[title=\"" + UnitType.ToString() + "\"]/";
        }
        composedRequestString += param.ToString();
        return composedRequestString;
    }

    public void showRangeMarker()
    {
        if (rangeMarkerPrefab != null)
        {
            // The same 1 + 2·range sizing as RangeMarker, placed 0.1 above the parent container.
            float size = 1 + 2 * Range;
            rangeMarker = ObjectPool.Get(rangeMarkerPrefab);
            rangeMarker.WakeUp(parentContainer.myTransform.position + Vector3.up * 0.1f);
            rangeMarker.myTransform.localScale = new Vector3(size, 1, size);
        }
    }

    public void hideRangeMarker()
    {
        if (rangeMarker != null)
        {
            rangeMarker.ReturnToPool();
            // Clearing the reference makes a second call do nothing.
            rangeMarker = null;
        }
    }

    /// <summary>
    /// The base returns null, and shoot passes this result to setDamageEffectFactor.
    /// </summary>
    protected virtual XmlPlanetBonus GetPlanetBonus()
    {
        return null;
    }
}
