/*
 * Hit points of the single main destructible building. It keeps its hp across saves, always shows
 * its hp gauge, and publishes its health as a static percentage.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

public class MainDestroyableHP : HP
{
    private static MainDestroyableHP _instance;
    public MainDestroyableHP()
    {
        
    }

    /// <summary>
    /// Percentage of full hp for the registered instance, truncated, or 100 when no instance is
    /// registered; 45 of 60 gives 75.
    /// </summary>
    public static int HPPercentage
    {
        get
        {
            if (_instance == null)
                return 100;
            return (int) (_instance.hp/_instance.InitialHp*100f);
        }
    }

    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
        AlwaysShowHPBar = true;
    }

    public override Transform DamageReceiver
    {
        get {return myTransform;}
    }

    public override void WakeUp_DontCallMeManually()
    {
        parentContainer.FriendlyStatus = FriendlyStatuses.CPU1;
        EventManager.onBeforeSave += SavePartInformation;
        // hp is restored from the save container unless a new game is starting.
        Hp = GamePlay.IsNewGame 
            ? InitialHp 
            : Singleton<DestructablePartsSaveContainer>.Instance.MainObjectHP;
        // A saved hp of zero or less reports death at once. It then returns before the base
        // wake-up and before registering as the instance.
        if (Hp <= 0)
        {
            OnDeath();
            return;
        }
        Death += OnDeath;
        // With no armor, every hit goes straight to hp.
        armor = 0f;
        Ablate = 0;
        base.WakeUp_DontCallMeManually();
        _instance = this;
    }

    public override void receiveDamage(CastableEffectType Type, float damage)
    {
        base.receiveDamage(Type, damage);
        if (EventManager.UpdateMissionTaskIndicator != null)
            EventManager.UpdateMissionTaskIndicator();
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Unsubscribed before the base hibernation, which fires Death.
        EventManager.onBeforeSave -= SavePartInformation;
        base.Hibernate_DontCallMeManually();
        _instance = null;
    }

    private void SavePartInformation()
    {
        Singleton<DestructablePartsSaveContainer>.Instance.MainObjectHP = hp;
    }

    private void OnDeath()
    {
        Death -= OnDeath;
        if (EventManager.onMainDestructableObjectDied != null)
            EventManager.onMainDestructableObjectDied();
    }

    /// <summary>
    /// Only InitialHp comes from the building list; hp itself is set at wake-up.
    /// </summary>
    public override void setKit(int kit)
    {
        var currentParams = GameSettings.settings.parsed_building_list[XmlTagsUnitType.mainDestroyable].parsed_kit_list[kit];
        InitialHp = currentParams.hp;
    }
}
