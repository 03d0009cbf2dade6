/*
 * Pressing this button hides the menu named "MenuRestart" and does nothing else.
 */
using UnityEngine;

using System;
using System.Security.Cryptography;

public class RestartMenuButtonNo : ButtonBase
{
    protected override void Action()
    {
        myGUI.HideMenu("MenuRestart");
    }
}
