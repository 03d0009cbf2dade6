/*
 * On action, opens the menu named MenuSkillsHelp through myGUI.
 */
using System;
using UnityEngine;

public class ButtonOk : ButtonBase
{
    protected override void Action()
    {
        myGUI.ShowMenu("MenuSkillsHelp");
    }
}
