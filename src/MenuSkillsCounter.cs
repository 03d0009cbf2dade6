using UnityEngine;

public class MenuSkillsCounter : CounterController
{
    public override void Init_DontCallMeManually()
    {
        base.Init_DontCallMeManually();
        // From here on, the counter follows each skill point change.
        EventManager.onSkillPointsChange += SetNumber;
    }
}
