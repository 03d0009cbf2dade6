/*
 * Forwards analytics events to three SDK bindings. Log first records a TestFlight checkpoint on a
 * win and, once per install, on a loss. It then turns flat key and value parameters into a
 * dictionary for FlurryBinding. Finally it maps the event to a KontagentBinding call: a goal count
 * keyed by a numeric mission code, a social post, or a custom event built from the enum name.
 * SendRevenue reports purchases on its own path.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Весь Flurry обернут в этот класс, вымораживает вызовы непосредственно Flurry
/// </summary>
public static class GlobalStats
{
    public static void Log(FlurryEvents e, params string[] parameters)
    {
        switch (e)
        {
            //Логаем в TestFlight Win и Lose
            case FlurryEvents.Game_Win:
                TestFlightSDK.PassCheckpoint(string.Format("Win_{0}_{1}", GamePlay.PlanetType, GamePlay.MissionIndex));
                break;
            case FlurryEvents.Game_Lose:
                // The PlayerPrefs flag lets the loss checkpoint pass only once; later losses skip
                // it but still reach the logging below.
                if (PlayerPrefs.HasKey(SavedParam.CheckpointAfterLosePassed.ToString()))
                {
                    break;
                }
                TestFlightSDK.PassCheckpoint(string.Format("Lose_{0}_{1}", GamePlay.PlanetType, GamePlay.MissionIndex));
                PlayerPrefs.SetInt(SavedParam.CheckpointAfterLosePassed.ToString(), 1);
                break;
        }


        // Parameters alternate key then value: Planet, 2, Level, 5 gives {Planet: 2, Level: 5}.
        var paramsDict = ConstructDictParams(parameters);

        FlurryBinding.logEventWithParameters(e.ToString(), paramsDict, false);

        HandleKontagentLog(e, parameters);
    }

    private static Dictionary<string, string> ConstructDictParams(IList<string> parameters)
    {
        var paramsDict = new Dictionary<string, string>();
        try
        {
            // Starting at 1 and stepping by 2 pairs each value with the key before it, so an odd
            // trailing key is dropped; a repeated key makes Add throw and the method returns null.
            for (int i = 1; i < parameters.Count; i += 2)
            {
                paramsDict.Add(parameters[i - 1], parameters[i]);
            }
        }
        catch
        {
            return null;
        }
        return paramsDict;
    }

    private static void HandleKontagentLog(FlurryEvents flurryEvents, string[] parameters)
    {
        // Built again from the same array, so it can be null here; ExtractMissionCriteria then
        // fails inside its catch and no goal is counted.
        var paramsDict = ConstructDictParams(parameters);

        switch (flurryEvents)
        {
            case FlurryEvents.Empty:
                break;
            case FlurryEvents.Game_Start:
                int startMissionCode;
                if (ExtractMissionCriteria(paramsDict, out startMissionCode))
                {
                    KontagentBinding.goalCount(1, startMissionCode);
                }
                break;
            case FlurryEvents.Game_Win:
                int winMissionCode;
                if (ExtractMissionCriteria(paramsDict, out winMissionCode))
                {
                    KontagentBinding.goalCount(1, winMissionCode);
                }
                break;
            case FlurryEvents.Game_Lose:
                int loseMissionCode;
                if (ExtractMissionCriteria(paramsDict, out loseMissionCode))
                {
                    KontagentBinding.goalCount(1, loseMissionCode);
                }
                break;
            case FlurryEvents.Game_MenuEndMission_FacebookScreenshot:
                KontagentBinding.streamPost("Game_MenuEndMission_FacebookScreenshot", "Social", null);
                break;
            case FlurryEvents.Game_MenuEndMission_TwitterScreenshot:
                KontagentBinding.streamPost("Game_MenuEndMission_TwitterScreenshot", "Social", null);
                break;
            case FlurryEvents.MainMenu_Facebook:
                KontagentBinding.streamPost("FacebookMainMenu", "Social", null);
                break;
            case FlurryEvents.MainMenu_Twitter:
                KontagentBinding.streamPost("TwitterMainMenu", "Social", null);
                break;
            default:
                // Other events are split by name: the last part is the event name and the leading
                // parts become st1, st2, ...
                var nameParts = flurryEvents.ToString().Split('_');
                var eventName = nameParts[nameParts.Length - 1];
                var eventParams = new Dictionary<string, string>();
                // Example: A_B_C sends event C with st1 = A and st2 = B.
                for (int i = 0; i < nameParts.Length - 1; i++)
                {
                    var key = "st" + (i+1).ToString(CultureInfo.InvariantCulture);
                    eventParams.Add(key, nameParts[i]);
                }
                KontagentBinding.customEvent(eventName, eventParams);
                break;
        }
    }

    private static bool ExtractMissionCriteria(IDictionary<string, string> paramsDict, out int res)
    {
        int mission;
        PlanetType planet;
        try
        {
            // Parsing ignores case; a missing key or unknown name lands in the catch and gives -1
            // with false.
            planet = (PlanetType) PlanetType.Parse(typeof(PlanetType), paramsDict["Planet"], true);
        }
        catch
        {
            res = -1;
            return false;
        }

        DifficultyType difficulty;
        try
        {
            difficulty = (DifficultyType) DifficultyType.Parse(typeof(DifficultyType), paramsDict["Difficulty"], true);
        }
        catch
        {
            res = -1;
            return false;
        }

        try
        {
            mission = int.Parse(paramsDict["Level"]);
        }
        catch
        {
            res = -1;
            return false;    
        }

        // Example: planet 2, difficulty 1, level 5 gives 215.
        res = ((int) planet) * 100 + (int) difficulty * 10 + mission;
        return true;
    }


    public static void SendRevenue(float cost, string productIdentifier)
    {
        // Cost goes in hundredths, so 0.99 becomes 99, rounded to the nearest.
        KontagentBinding.revenueTracking(Mathf.RoundToInt(cost*100), new Dictionary<string, string>{{"tu", "direct"}, {"st1", ExtractRevenueId(productIdentifier)}});
    }

    private static string ExtractRevenueId(string productId)
    {
        // Keeps the text after the first underscore; with no underscore IndexOf gives -1 and the
        // whole identifier is kept. Example: pack_gems gives gems.
        return productId.Substring(productId.IndexOf('_') + 1);
    }

    private static bool _interfaceBlocked = false;

}
