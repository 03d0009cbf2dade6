/*
 * Hides its parent menu and opens the skills menu in its place.
 */
using UnityEngine;
using System;
using System.Timers;

public class ButtonSkillsMenu : BlinkingButton
{
    protected override void Action()
    {
        parentMenu.Hide();
        myGUI.ShowMenu("MenuSkills");
    }
}
