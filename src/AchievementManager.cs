/*
 * Tracks which achievements have been earned and reports progress to Game Center. Each
 * AchievementType value indexes three parallel arrays: a checker that reads progress, skill or
 * statistics state, a persisted earned flag, and a threshold read from settings. Check runs one
 * checker and either marks the achievement earned and reports 100, or reports a partial
 * percentage. Earned flags are loaded in the constructor and written back by Save, which also runs
 * on each before-save event while the manager is enabled.
 */
using System;
using System.Globalization;

/// <summary>
/// Result of one checker. Completed decides whether Check marks the achievement earned. Percentage
/// is sent as partial progress only when above zero, so checkers with no measurable progress set it
/// to 0.
/// </summary>
public class AchievementInfo
{
    public float Percentage;
    public bool Completed;
}

public class AchievementManager
{
    private delegate AchievementInfo AchievementChecker();

    /// <summary>
    /// Indexed by the integer value of AchievementType and sized by the enum's member count, so the
    /// code relies on enum values running from 0 without gaps.
    /// </summary>
    private readonly AchievementChecker[] _checkers;

    /// <summary>
    /// Earned flag per achievement; once true, Check returns at once for that type.
    /// </summary>
    private readonly bool[] _states;
    /// <summary>
    /// Threshold per achievement, such as a kill count or a time limit. It is read once in the
    /// constructor and never refreshed.
    /// </summary>
    private readonly float[] _values;

    public AchievementManager()
    {
        // A successful report shows the completion banner, including partial reports; a failed
        // report is ignored.
        GameCenterManager.reportAchievementFailed += OnAchievementReportFailed;
        GameCenterManager.reportAchievementFinished += OnAchievementReported;
        // Every type later passed to Check needs an entry below, because unassigned slots stay
        // null.
        _checkers = new AchievementChecker[Enum.GetValues(typeof(AchievementType)).Length];
        _checkers[(int)AchievementType.GreenPlanetCompleted] = CheckGreenPlanetComplete;
        _checkers[(int)AchievementType.BrownPlanetCompleted] = CheckBrownPlanetComplete;
        _checkers[(int)AchievementType.RedPlanetCompleted] = CheckRedPlanetComplete;
        _checkers[(int)AchievementType.GreenPlanetCompletedGold] = CheckGreenPlanetCompleteGold;
        _checkers[(int)AchievementType.BrownPlanetCompletedGold] = CheckBrownPlanetCompleteGold;
        _checkers[(int)AchievementType.RedPlanetCompletedGold] = CheckRedPlanetCompleteGold;
        _checkers[(int)AchievementType.BlackPlanetFailed] = CheckBlackPlanetFail;
        _checkers[(int)AchievementType.BlackPlanetCompletedGold] = CheckBlackPlanetCompleteGold;
        _checkers[(int)AchievementType.MaxBaseRadarSkill] = CheckMaxBaseRadarSkill;
        _checkers[(int)AchievementType.MaxSkillBranch] = CheckMaxSkillBranch;
        _checkers[(int)AchievementType.TrikeKilled] = CheckTrikeKill;
        _checkers[(int)AchievementType.BuggyKilled] = CheckBuggyKill;
        _checkers[(int)AchievementType.BMPKilled] = CheckBMPKill;
        _checkers[(int)AchievementType.TransporterKilled] = CheckTransporterKill;
        _checkers[(int)AchievementType.TankKilled] = CheckTankKill;
        _checkers[(int)AchievementType.HoverKilled] = CheckHoverKill;
        _checkers[(int)AchievementType.KateKilled] = CheckKateKill;
        _checkers[(int)AchievementType.MaxRankKilled] = CheckMaxRankKill;
        _checkers[(int)AchievementType.AllTowers] = CheckAllTowers;
        _checkers[(int)AchievementType.MissionMoney] = CheckMissionMoney;
        _checkers[(int)AchievementType.MissionTime] = CheckMissionTime;

        _states = new bool[_checkers.Length];
        _values = new float[_checkers.Length];
        for (int index = 0; index < _checkers.Length; index++)
        {
            _states[index] = false;
            // The settings list needs an entry for every enum value, because each index is cast
            // back to AchievementType here.
            _values[index] = GameSettings.settings.parsed_achievement_list[(AchievementType)index].value;
        }

        // Runs last so the stored flags replace the false defaults set in the loop.
        Load();
    }

    /// <summary>
    /// Enable binds this to EventManager.onBeforeSave, so the earned flags are written whenever the
    /// game is about to save.
    /// </summary>
    private void beforeSaveEventHandler()
    {
        Save();
    }

    public void Enable()
    {
        EventManager.onBeforeSave += beforeSaveEventHandler;
    }

    public void Disable()
    {
        EventManager.onBeforeSave -= beforeSaveEventHandler;
    }

    /// <summary>
    /// Clears only the in-memory earned flags and leaves the thresholds alone; the cleared flags
    /// reach storage on the next Save.
    /// </summary>
    public void Reset()
    {
        for (int index = 0; index < _checkers.Length; index++)
        {
            _states[index] = false;
        }
    }

    /// <summary>
    /// Does nothing once the achievement is earned, or while Game Center is unavailable or the
    /// player is not signed in. Progress made during that time is only reported when Check is
    /// called again later.
    /// </summary>
    public void Check(AchievementType type)
    {
        if (IsAchieved(type) || !GameCenterBinding.isGameCenterAvailable() || !GameCenterBinding.isPlayerAuthenticated()) return;
        var check = _checkers[(int)type]();
        string key = Const.IOSAchievements[type];
        // The earned flag is set before the report is made and whatever its outcome, and the
        // failure callback does nothing. A completed achievement is therefore never reported again
        // from here.
        if (check.Completed)
        {
            _states[(int)type] = true;
            check.Percentage = 100;
            GameCenterBinding.reportAchievement(key, 100);
        }
        else
            if (check.Percentage > 0)
                GameCenterBinding.reportAchievement(key, check.Percentage);
    }

    private void OnAchievementReportFailed(string obj)
    {
    }

    private void OnAchievementReported(string obj)
    {
        GameCenterBinding.showCompletionBannerForAchievements();
    }

    public bool IsAchieved(AchievementType type)
    {
        return _states[(int)type];
    }

    /// <summary>
    /// Callers compare kill counts against the truncated integer part of this value but divide by
    /// the full float.
    /// </summary>
    private float GetValue(AchievementType type)
    {
        return _values[(int)type];
    }

    /// <summary>
    /// Keys are "achievement" plus the enum index, for example "achievement3", and the invariant
    /// culture keeps the digits the same under every locale. Reordering AchievementType would
    /// attach stored flags to different achievements.
    /// </summary>
    public void Save()
    {
        for (int index = 0; index < _states.Length; index++)
        {
            Persist.SetValue("achievement" + index.ToString(CultureInfo.InvariantCulture), _states[index]);
        }
    }
    /// <summary>
    /// Reads the flags back under the same index-based keys that Save writes. For a missing key,
    /// the default returned by Persist.GetValue decides the state.
    /// </summary>
    public void Load()
    {
        for (int index = 0; index < _states.Length; index++)
        {
            _states[index] = Persist.GetValue<bool>("achievement" + index.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Planet checkers pass progress straight through: a completed planet counts, and the planet
    /// percentage is reported as partial progress. The planet is chosen by colour, so brown is
    /// Planet3Brown and red is Planet2Red.
    /// </summary>
    static AchievementInfo CheckGreenPlanetComplete()
    {

        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompleted(PlanetType.Planet1Green),
            Percentage = GamePlay.GameProgress.GetPlanetPercentage(PlanetType.Planet1Green),
        };
    }
    static AchievementInfo CheckBrownPlanetComplete()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompleted(PlanetType.Planet3Brown),
            Percentage = GamePlay.GameProgress.GetPlanetPercentage(PlanetType.Planet3Brown),
        };
    }

    static AchievementInfo CheckRedPlanetComplete()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompleted(PlanetType.Planet2Red),
            Percentage = GamePlay.GameProgress.GetPlanetPercentage(PlanetType.Planet2Red),
        };
    }

    /// <summary>
    /// The gold variants use the gold completion flag and the gold percentage of the same planets.
    /// </summary>
    static AchievementInfo CheckGreenPlanetCompleteGold()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompletedGold(PlanetType.Planet1Green),
            Percentage = GamePlay.GameProgress.GetPlanetGoldPercentage(PlanetType.Planet1Green),
        };
    }
    static AchievementInfo CheckBrownPlanetCompleteGold()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompletedGold(PlanetType.Planet3Brown),
            Percentage = GamePlay.GameProgress.GetPlanetGoldPercentage(PlanetType.Planet3Brown),
        };
    }

    static AchievementInfo CheckRedPlanetCompleteGold()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompletedGold(PlanetType.Planet2Red),
            Percentage = GamePlay.GameProgress.GetPlanetGoldPercentage(PlanetType.Planet2Red),
        };
    }

    /// <summary>
    /// Counts as done whenever the current mission is the last one of the black planet, e.g. mission
    /// 4 of a four-mission list (MissionIndex counts from 1).
    /// </summary>
    static AchievementInfo CheckBlackPlanetFail()
    {
        // No partial progress is reported here, so Check only ever sends 100.
        return new AchievementInfo
        {
            Completed = GamePlay.PlanetType == PlanetType.Planet4Black && GamePlay.MissionIndex == Const.PlanetMissionDict[PlanetType.Planet4Black].Length,
            Percentage = 0,
        };
    }

    static AchievementInfo CheckBlackPlanetCompleteGold()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameProgress.IsPlanetCompletedGold(PlanetType.Planet4Black),
            Percentage = GamePlay.GameProgress.GetPlanetGoldPercentage(PlanetType.Planet4Black),
        };
    }

    /// <summary>
    /// Either branch is enough: all Base skills at maximum, or all Radar skills at maximum.
    /// </summary>
    static AchievementInfo CheckMaxBaseRadarSkill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.SkillManager.AreAllSkillsMaximizedForTarget(SkillTarget.Base) || GamePlay.SkillManager.AreAllSkillsMaximizedForTarget(SkillTarget.Radar),
            Percentage = 0,
        };
    }

    /// <summary>
    /// Maximizing any one of the Kinetic, Energy or Explosive targets completes it.
    /// </summary>
    static AchievementInfo CheckMaxSkillBranch()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.SkillManager.AreAllSkillsMaximizedForTarget(SkillTarget.Kinetic) || GamePlay.SkillManager.AreAllSkillsMaximizedForTarget(SkillTarget.Energy) || GamePlay.SkillManager.AreAllSkillsMaximizedForTarget(SkillTarget.Explosive),
            Percentage = 0,
        };
    }

    /// <summary>
    /// Kill checkers compare the overall kill count for one unit type with its threshold. For
    /// example, a threshold of 50 and 20 kills give Completed false and Percentage 20 / 50 × 100 =
    /// 40. The percentage can pass 100, but Completed is then true and Check sends 100 instead.
    /// These are instance methods because they read _values.
    /// </summary>
    AchievementInfo CheckTrikeKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.trike) >= (int)GetValue(AchievementType.TrikeKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.trike) / GetValue(AchievementType.TrikeKilled) * 100f
        };
    }
    AchievementInfo CheckBuggyKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.buggy) >= (int)GetValue(AchievementType.BuggyKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.buggy) / GetValue(AchievementType.BuggyKilled) * 100f
        };
    }
    AchievementInfo CheckBMPKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.BMP) >= (int)GetValue(AchievementType.BMPKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.BMP) / GetValue(AchievementType.BMPKilled) * 100f
        };
    }
    AchievementInfo CheckTransporterKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.transport) >= (int)GetValue(AchievementType.TransporterKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.transport) / GetValue(AchievementType.TransporterKilled) * 100f
        };
    }
    AchievementInfo CheckTankKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.tank) >= (int)GetValue(AchievementType.TankKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.tank) / GetValue(AchievementType.TankKilled) * 100f
        };
    }
    AchievementInfo CheckHoverKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.hover) >= (int)GetValue(AchievementType.HoverKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.hover) / GetValue(AchievementType.HoverKilled) * 100f
        };
    }
    AchievementInfo CheckKateKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.kate) >= (int)GetValue(AchievementType.KateKilled),
            Percentage = (float)GamePlay.GameStatistics.overallStatistics.getUnitKillCount(XmlTagsUnitType.kate) / GetValue(AchievementType.KateKilled) * 100f
        };
    }

    /// <summary>
    /// Looks only at the highest rank recorded for tank units and reports no partial progress.
    /// </summary>
    AchievementInfo CheckMaxRankKill()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.overallStatistics.getUnitMaxRank(XmlTagsUnitType.tank) >= (int)GetValue(AchievementType.MaxRankKilled),
            Percentage = 0,
        };
    }

    /// <summary>
    /// Uses the current mission's statistics, not the overall ones. All twelve listed tower types
    /// must have a count above zero when the check runs.
    /// </summary>
    static AchievementInfo CheckAllTowers()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.rlauncher) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.grad) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.topol) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.diz) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.dizplus) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.panic) > 0

                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.spark) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.minigun) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.mortar) > 0

                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.radar) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.coordinator) > 0
                        && GamePlay.GameStatistics.missionStatistics.getTowerExistsCount(XmlTagsUnitType.amplifier) > 0
                        ,
            Percentage = 0,
        };
    }

    /// <summary>
    /// Completes once the mission's money deposit reaches the truncated threshold.
    /// </summary>
    AchievementInfo CheckMissionMoney()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.missionStatistics.moneyDeposit >= (int)GetValue(AchievementType.MissionMoney),
            Percentage = 0,
        };
    }

    /// <summary>
    /// Lower is better here: a mission time at or below the threshold completes it, for example 280
    /// against 300. The threshold is truncated first, so 300.9 acts as 300.
    /// </summary>
    AchievementInfo CheckMissionTime()
    {
        return new AchievementInfo
        {
            Completed = GamePlay.GameStatistics.missionStatistics.time <= (int)GetValue(AchievementType.MissionTime),
            Percentage = 0,
        };
    }
}
