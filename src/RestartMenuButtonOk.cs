/*
 * Pressing this button logs a retry event with the current planet, level, money, tech and lives,
 * then reloads the current level.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class RestartMenuButtonOk : ButtonBase
{
    protected override void Action()
    {
        // Numbers are formatted with the invariant culture, so the logged values read the same
        // whatever the device locale is.
        GlobalStats.Log(FlurryEvents.Game_Retry, 
            "Planet", Main.GetCurrentPlanet().ToString(),
            "Level", Main.GetCurrentLevel(),
            "Money", GamePlay.Money.ToString(System.Globalization.CultureInfo.InvariantCulture),
            "Tech", GamePlay.Tech.ToString(System.Globalization.CultureInfo.InvariantCulture),
            "Lives", GamePlay.Lives.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Main.ReloadCurrentLevel();
    }
}
