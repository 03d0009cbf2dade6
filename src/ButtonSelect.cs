/*
 * A blinking button whose action tells OrbitRotator to use the current planet.
 */
using UnityEngine;
using System;
using System.Timers;

public class ButtonSelect : BlinkingButton
{
    protected override void Action()
    {
        OrbitRotator.Instance.UseCurrentPlanet();
    }
}
