/*
 * A lamp button that Press toggles between down and up; its action and press hooks are empty, so a
 * press only changes the state.
 */
using UnityEngine;
using System.Timers;
using System;

public class ButtonLampSkill : ButtonTriggerBase
{
    public int Index;
    #region IButton Members
  
    public override void WakeUp_DontCallMeManually()
    {
        base.WakeUp_DontCallMeManually();
    }

    #endregion

    protected override void Action()
    {
        
    }

    
    protected override void PressedUp()
    {
        
    }

    protected override void PressedDown()
    {
        
    }

    public void Press()
    {
        // Every state other than Down, Locked included, goes to the down state here.
        if (State == ButtonState.Down)
        {
            SetUpState();
        }
        else
        {
            SetDownState();
        }
    }

    private void WakeUpTextBoxCurrentSoundValue()
    {
      
    }
}
