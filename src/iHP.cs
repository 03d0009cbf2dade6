/*
 * Contract for anything that takes damage: it exposes settable Hp and Armor, a Death event, a
 * transform to aim at, its ShooterPriority and its crosshair state.
 */
using UnityEngine;

public interface iHP {

    event VoidEventHandler Death;

    Transform DamageReceiver
    {
        get;
    }

    /// <summary>
    /// Уменьшает параметр HP.
    /// </summary>
    void receiveDamage(CastableEffectType Type, float damage);

    float Hp
    {
        set;
        get;
    }

    float Armor
    {
        set;
        get;
    }

    bool isVulnerable { get; set; }

    /// <summary>
    /// isAlive has no setter, unlike isVulnerable, so implementers derive it.
    /// </summary>
    bool isAlive { get;}

    ShooterPriority ShooterPriority
    {
        get;
    }

    Crosshair Crosshair
    {
        get;
        set;
    }

    bool CanGetCrosshair
    {
        get;
    }

    void setKit(int kit);
}
