/*
 * Hides its menu without the appear animation, then opens the inspector-named menu after the given
 * delay. An empty name makes the click do nothing.
 */
using UnityEngine;
using System.Collections;

public class ButtonShowMenu : ButtonBase
{
    public string menu = string.Empty;
    public float delay = 0;

    protected override void Action()
    {
        if (menu.Length > 0)
        {
            parentMenu.animateAppear = false;
            parentMenu.Hide();

            StartCoroutine(ShowMenu(menu, delay));
        }
    }

    IEnumerator ShowMenu(string menuname, float currentdelay)
    {
        if (delay >= 0)
        {
            // The wait uses the delay that was captured when the click started the coroutine.
            yield return new WaitForSeconds(currentdelay);
        }
        myGUI.ShowMenu(menuname);
    }
}
