using UnityEngine;

public class MenuSkillsCounter : CounterController
{
    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
        // From here on, the counter follows each skill point change.
        EventManager.onSkillPointsChange += SetNumber;
    }

    /// <summary>
    /// Opens on the points the player has, not only after the first change.
    /// </summary>
    public override void WakeUp_DontCallMeManually()
    {
        SetNumber(GamePlay.SkillManager.SkillPoints);
        base.WakeUp_DontCallMeManually();
    }
}
