/*
 * Raises or lowers one skill of the SkillBlock on its parent. The action changes the skill and
 * raises skillLevelChanged. Each release raises ChangeSkillLevelButtonPressed, and every
 * subscribed skill button answers it by rechecking whether it should be locked.
 */
using System;
using UnityEngine;

public class ButtonSkills : ButtonBase
{
    public ButtonSkillType buttonSkillType;
 
    private SkillBlock skillBlock;

   
    public override void WakeUp_DontCallMeManually()
    {
        // The SkillBlock must sit on the parent object; the action and CheckButton use it without
        // a null check.
        skillBlock  = myTransform.parent.gameObject.GetComponent<SkillBlock>();

        base.WakeUp_DontCallMeManually();

        EventManager.ChangeSkillLevelButtonPressed += CheckButton;
    }

    public override void Hibernate_DontCallMeManually()
    {
        // Pairs with the subscribe in wake-up, so a reused button holds one subscription, not one
        // per wake-up.
        EventManager.ChangeSkillLevelButtonPressed -= CheckButton;
        base.Hibernate_DontCallMeManually();
    }

   
    protected override void Released()
    {
        base.Released();

        if (EventManager.ChangeSkillLevelButtonPressed != null)
        {
            EventManager.ChangeSkillLevelButtonPressed();
        }
    }

    protected override void Action()
    {
        skillBlock.Blink();
     		
        skillBlock.ChangeSkill(buttonSkillType);

		if(EventManager.skillLevelChanged != null)
		{
			EventManager.skillLevelChanged();
		}
    }

   
    private void CheckButton()
    {
        ChangeSkill changeSkill = (buttonSkillType == ButtonSkillType.Down) ? ChangeSkill.Down : ChangeSkill.Up;

        // Down means lowering and Up means raising. Up also locks when no skill point is
        // left.
        if (!GamePlay.SkillManager.IsAllowed(skillBlock.GetSkill(), changeSkill) ||
            ((buttonSkillType == ButtonSkillType.Up) && !GamePlay.SkillManager.HasSkillPoints(1)))
            State = ButtonState.Locked;
        else
            State = ButtonState.Up;
    }
}
