using UnityEngine;

/// <summary>
/// The base's gate, spawned by the rally point. Enemy guns wear it down; when it falls the
/// restoration is offered, and a restoration spawns it again at full HP.
/// </summary>
public class Gate : HP
{
    /// <summary>
    /// The gate now standing, or null while there is none.
    /// </summary>
    public static Gate Instance { get; private set; }

    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
        InitialHp = GameSettings.settings.parsed_building_list[XmlTagsUnitType.gate].hp;
    }

    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();
        // A loaded game resumes from the hp saved with the map.
        hp = !GamePlay.IsNewGame && Persist.HasKey(SavedParam.GateHp.ToString())
            ? Persist.GetValue<float>(SavedParam.GateHp.ToString())
            : InitialHp;
        // A loaded gate without hp falls again when the mission resumes after its level info.
        if (hp <= 0) EventManager.onDestroyLoadedLevelTextBox += FallAgain;
        armor = 0f;
        Ablate = 0f;
        Instance = this;
        if (EventManager.OnGateWakeUp != null)
        {
            EventManager.OnGateWakeUp();
        }
    }

    public override void Hibernate_DontCallMeManually()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        base.Hibernate_DontCallMeManually();
    }

    private void FallAgain()
    {
        EventManager.onDestroyLoadedLevelTextBox -= FallAgain;
        DeathCheck();
    }

    public void ResetHP()
    {
        hp = InitialHp;
        SoundManager.instance.fx.Play(SoundTrack.gate_restore);
    }

    protected override void DeathCheck()
    {
        base.DeathCheck();
        if (Mathf.Floor(hp) <= 0)
        {
            SoundManager.instance.fx.Play(SoundTrack.gate_demolition);
            if (EventManager.OnGateDestroyed != null)
            {
                EventManager.OnGateDestroyed();
            }
        }
    }
}
