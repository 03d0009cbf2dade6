/*
 * Opens the bunny manager's redirect address in the system browser.
 */
using UnityEngine;

public class ButtonBunny : ButtonBase
{
    protected override void Action()
    {
        Application.OpenURL(UtilityContainer.Instance.BunnyManager.RedirectURL);
    }
}
