using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс для хранения в себе информации по достижениям (информация сохраняется на диск в процессе). 
/// </summary>
public class GameProgress
{
    private readonly List<SavedMissionParameters> _completedMissions = new List<SavedMissionParameters>();
    private string _leaderBoardName;
		
    private readonly int[] _percentages = new int[Enum.GetValues(typeof (PersistSlot)).Length];

    public int GetPercentageForSlot(PersistSlot slot) 
    {
        // Slots are numbered from 1, so slot N lives at array index N-1; a slot value of 0 would
        // index -1 and throw.
        return _percentages[(int)slot - 1];
    }

    public void ClearPercentageForSlot(PersistSlot slot)
    {
        _percentages[(int)slot-1] = 0;
        // The PlayerPrefs key is the zero-based slot index as text, the same key LoadDataForSlots
        // and Save use.
        PlayerPrefs.SetInt(((int)slot - 1).ToString(CultureInfo.InvariantCulture), 0);
    }

    public void Enable()
    {
    }

    public void LoadDataForSlots()
    {
        //проходимся циклом по всем слотам и загружаем из playerprefs прогресс выполнения игры.
        for (int i = 0; i < _percentages.Length; i++) 
        {
            // A key that was never written reads back as 0.
            _percentages[i] = PlayerPrefs.GetInt(i.ToString(CultureInfo.InvariantCulture));
        }
        
        _completedMissions.Clear();

        bool continueCycle = true;
        int recordIndex = 0;
        // Missions are stored under consecutive keys "0", "1", ... each followed by the type name;
        // the first empty value ends the scan, so a gap hides every later record.
        while (continueCycle) 
        {
            string value = Persist.GetValue<string>(String.Concat(recordIndex.ToString(CultureInfo.InvariantCulture), typeof(SavedMissionParameters)));

            if (String.IsNullOrEmpty(value))
            {
                continueCycle = false; 
            } 
            else
            {
                // Record layout is Planet_MissionIndex_Difficulty_Score_Stars, the order Save
                // writes; a short or non-numeric record throws here.
                string[] parsed = value.Split('_');

                var smp = new SavedMissionParameters
                              {
                                  Planet = (PlanetType)int.Parse(parsed[0]),
                                  MissionIndex = int.Parse(parsed[1]),
                                  Difficulty = (DifficultyType)int.Parse(parsed[2]),
                                  Score =  float.Parse(parsed[3], CultureInfo.InvariantCulture),
                                  Stars = int.Parse(parsed[4])
                              };
                
                _completedMissions.Add(smp);
            }

            recordIndex++;
        }
    }

    public void Clear()
    {
        //Этот функционал больше не испоьзуется
    }

    public void Save()
    {
        int counter = 0;
        _completedMissions.ForEach(x =>
                                       {
                                           // Fields are written in the order LoadDataForSlots
                                           // parses them; change both together.
                                           string[] arrayToSave = new string[SavedMissionParameters.NumberOfFields];
                                           arrayToSave[0] = ((int) x.Planet).ToString(CultureInfo.InvariantCulture);
                                           arrayToSave[1] = x.MissionIndex.ToString(CultureInfo.InvariantCulture);
                                           arrayToSave[2] = ((int) x.Difficulty).ToString(CultureInfo.InvariantCulture);
                                           arrayToSave[3] = x.Score.ToString(CultureInfo.InvariantCulture);
                                           arrayToSave[4] = x.Stars.ToString(CultureInfo.InvariantCulture);
                                           
                                           string str = string.Join("_", arrayToSave);

                                           // Keys restart at 0 on each save, so a list that shrank
                                           // leaves stale higher keys that the next load reads
                                           // back.
                                           Persist.SetValue(counter.ToString(CultureInfo.InvariantCulture) +
                                           typeof(SavedMissionParameters), str); 
                                           counter++;
                                       });

        // Total mission count across all planets, the denominator for the slot percentage.
        int total = Const.PlanetMissionDict.Sum(kv => kv.Value.Length);
        if (_completedMissions.Count == 0)
        {
            return;
        }

        // Example: 12 completed of 40 total gives 30; the int cast truncates, so 39 of 40 gives
        // 97.
        int actualPercentage = (int)((float)_completedMissions.Count / (float)total * 100);
        PlayerPrefs.SetInt(((int)GamePlay.Slot - 1).ToString(CultureInfo.InvariantCulture), actualPercentage);
        SetPercentage(GamePlay.Slot, actualPercentage);
    }

    public void SetValue(PlanetType planet, int missionIndex, DifficultyType level, float theScore, int stars)
    {
        var smp = new SavedMissionParameters();
       
        //Реагируем на множитель сложности
        var diff = GameSettings.settings.difficulty_list.FirstOrDefault(x => x.value == level);
        // For an unknown difficulty only Stars is set, leaving Planet, MissionIndex and Difficulty
        // at their defaults and Score at 0.
        if (diff != null) 
        {
            // score_multiplier is a bonus on top of the base, so 0.5 scores the mission at 1.5
            // times theScore.
            float multiplier = diff.score_multiplier + 1;
            smp.Planet = planet;
            smp.MissionIndex = missionIndex;
            smp.Difficulty = level;
            smp.Score = theScore * multiplier;    
        }

        smp.Stars = stars;

        // At most one record per planet and mission is kept: the old one is merged into the new
        // one and removed.
        var completed = _completedMissions.Find(x => x.Planet == smp.Planet && x.MissionIndex == smp.MissionIndex);
        if (completed != null)
        {
            //Если в севе уже была информация для этой миссии, тогда мы обновляем(в случае если данные новее) только ту инфорамцию,
            //которая улучшилась в результате этой игры 

            if (completed.Score > smp.Score) smp.Score = completed.Score;
            // Each field keeps its best value independently, so a merged record may combine score,
            // stars and difficulty from different runs.
            if (completed.Stars > smp.Stars) smp.Stars = completed.Stars;
            //Дополнительная проверка, чтобы игрок не мог пройти игру на меньшей сложности, чем уже была
            if (completed.Difficulty > smp.Difficulty) smp.Difficulty = completed.Difficulty;

            _completedMissions.Remove(completed);
        }

        //А в случае если информация о данной миссии пустая, просто добавляем указанную инфу
        _completedMissions.Add(smp);

        long reportedScore = 0;
        // The planet leaderboard gets the sum of best scores on that planet, each truncated to a
        // whole number before adding.
        _completedMissions.Where(x => x.Planet == planet).ToList().ForEach(m => { reportedScore += (long) m.Score; });

        //Добавляем очки игрока
        if (planet == PlanetType.Planet1Green)
        {
            ReportScore(Const.IOSLeaderboards[LeaderBoardType.green], reportedScore);
        }

        if (planet == PlanetType.Planet2Red)
        {
            ReportScore(Const.IOSLeaderboards[LeaderBoardType.red], reportedScore);
        }

        if (planet == PlanetType.Planet3Brown)
        {
            ReportScore(Const.IOSLeaderboards[LeaderBoardType.brown], reportedScore);
        }

        if (planet == PlanetType.Planet4Black)
        {
            ReportScore(Const.IOSLeaderboards[LeaderBoardType.black], reportedScore);
        }

        reportedScore = 0;
        // The total leaderboard gets the sum over all planets, reported after every result.
        _completedMissions.ForEach(m => { reportedScore += (long) (m.Score); });

        ReportScore(Const.IOSLeaderboards[LeaderBoardType.total], reportedScore);
    }

    public int GetStarsForMission(PlanetType planet, int missionIndex)
    {
        var completedMission = _completedMissions.Find(x => x.Planet == planet && x.MissionIndex == missionIndex);

        return completedMission != null ? completedMission.Stars : 0;
    }

    public int GetTotalStars()
    {
        int stars = 0;
        _completedMissions.ForEach(m => stars += m.Stars);

        return stars;
    }


    public void SetPercentage(PersistSlot slot, int percentage)
    {
        _percentages[(int)slot - 1] = percentage;
    }

    public int GetCompletedMissionsCount()
    {
        return _completedMissions.Count;
    }

    public bool IsMissionCompleted(PlanetType planet, int missionIndex)
    {
        return _completedMissions.Any(x => x.Planet == planet && x.MissionIndex == missionIndex);
    }
      
    public int GetPercentages(PersistSlot slot)
    {
        return _percentages[(int)slot-1];
    }

    public float GetScores(PlanetType planet, int missionIndex)
    {
        // Records are unique per mission, so this returns that record's score, or 0 if none
        // exists.
        float maxScore= 0;
        _completedMissions.ForEach(x =>
        {
            if (x.Planet != planet || x.MissionIndex != missionIndex) return;
            
            maxScore = maxScore < x.Score ? x.Score : maxScore; 
        });
        return maxScore;
    }

    public DifficultyType GetMaxDifficulty(PlanetType planet, int missionIndex)
    {
        DifficultyType maxDifficulty = DifficultyType.Undefined;
        
        var completedMission = _completedMissions.FirstOrDefault(x => x.Planet == planet && x.MissionIndex == missionIndex);
        if (completedMission != null)
        {
            maxDifficulty = completedMission.Difficulty;
        }

        return maxDifficulty; 
    }

    /// <summary>
    /// Функция проверяет, пройдена ли хотя бы одна миссия на заданной планете
    /// </summary>
    /// <param name="planet">Планета для проверки</param>
    /// <returns>true - если пройден, иначе - false</returns>
    public bool IsAnyLevelCompletedOnPlanet(PlanetType planet)
    {
        return _completedMissions.FindAll(m => m.Planet == planet).Count != 0;
    }
    
    /// <summary>
    /// Функция проверяет, пройдена ли заданная планета
    /// </summary>
    /// <param name="planet">Планета для проверки</param>
    /// <returns>true - если пройден, иначе - false</returns>
    public bool IsPlanetCompleted(PlanetType planet)
    {
        // Compares with the configured mission count for the planet; a planet missing from
        // PlanetMissionDict throws.
        return _completedMissions.FindAll(m => m.Planet == planet).Count == Const.PlanetMissionDict[planet].Length;
    }

    /// <summary>
    /// Функция высчитывает процент от пройденных миссий для заданной планеты
    /// </summary>
    /// <param name="planet">Планета для проверки</param>
    /// <returns>Процент прохождения планеты</returns>
    public float GetPlanetPercentage(PlanetType planet)
    {
        var completed = _completedMissions.FindAll(m => m.Planet == planet).Count;
        // Example: 3 of 12 missions completed gives 25.
        return ((float) completed) / Const.PlanetMissionDict[planet].Length * 100;
    }

    /// <summary>
    /// Функция проверяет, пройдены ли все миссии на заданной планете на златой сложности
    /// </summary>
    /// <param name="planet">Планета для проверки</param>
    /// <returns>true - если пройден, иначе - false</returns>
    public bool IsPlanetCompletedGold(PlanetType planet)
    {
        // Only missions whose best difficulty is Hard count toward gold.
        return _completedMissions.FindAll(m => m.Planet == planet && m.Difficulty == DifficultyType.Hard).Count == Const.PlanetMissionDict[planet].Length; 
    }

    /// <summary>
    /// Функция высчитывает процент от пройденных на золотую сложность, при условии что по стартегии пройдена такая сложность
    /// для заданной планеты
    /// </summary>
    /// <param name="planet">Планета для проверки</param>
    /// <returns>Процент прохождения планеты</returns>
    public float GetPlanetGoldPercentage(PlanetType planet)
    {
        var completed = _completedMissions.FindAll(m => m.Planet == planet && m.Difficulty == DifficultyType.Hard).Count; 
        return ((float)completed) / Const.PlanetMissionDict[planet].Length * 100;
    }

    public void ReportScore(string leaderboardName, long score)
    {
        // The last reported leaderboard name is kept even when Game Center is unavailable and
        // nothing gets sent.
        _leaderBoardName = leaderboardName;
        if (GameCenterBinding.isGameCenterAvailable()) 
        {
            GameCenterBinding.reportScore(score, _leaderBoardName);
        }
    }
    
    /// <summary>
    /// Класс, представляющий информацию о миссии, важную с точки зрения анлока контента
    /// </summary>
    public class MissionInfo
    {
        public int Mission { get; set; }
        public PlanetType Planet { get; set; }
    }

    /// <summary>
    /// Функция проверки новых допустимых к проигрыванию миссий, если игрок набил дополнительные звезды в кувшинах
    /// Если игрок сдернул сразу много баллов в копилку, тогда мы должны найти все миссии, которые появились для него
    /// в результате дополнительных очков
    /// </summary>
    /// <param name="starsBeforeGame">Количество акумулированных очков до сдергивания</param>
    /// <returns>Список добавленных миссий, позволенных к проигрыванию</returns>
    public IEnumerable<XmlMission> CheckForUnlockedContent(int starsBeforeGame)
    {
        var result = new List<XmlMission>();
        
        // Leaves out the mission after the last one played so it can show up as newly unlocked.
        var previousCompleted = _completedMissions.
            Where(x => !(x.Planet == GamePlay.LastVisitedPlanet && x.MissionIndex == GamePlay.LastPlayedMission + 1))
			.ToList(); 
		// The second OrderBy sorts by planet, and its stable sort keeps code order inside each
		// planet.
		foreach (XmlMission xmlMission in GameSettings.settings.system.mission_list.OrderBy(x => x.code).OrderBy(x => x.planet)) 
        {
            // Mission codes are 1-based, while mission indexes are 0-based.
            if (!IsMissionAvailable(xmlMission.planet, xmlMission.code - 1, starsBeforeGame, previousCompleted.ToList()))
            {
                // A mission that was locked before is reported only if it is open now with current
                // stars and progress.
                if (IsMissionAvailable(xmlMission.planet, xmlMission.code - 1))
                {
                    result.Add(xmlMission);
                }
                else
                {
                    // The scan stops at the first mission that is locked both before and now,
                    // since later missions are assumed locked too.
                    break; //Если дальше уже уровни недоступны, дальше проверять нет смысла, выходим
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Функция проверяет, какие уровни доступны к проигрыванию
    /// </summary>
    /// <returns>true - если уровень доступен к проигрышу и false - если нет</returns>
    public bool IsMissionAvailable(PlanetType planet, int missionIndex)
    {
        // Used plus unspent skill points together make up the stars the player has earned.
        return IsMissionAvailable(planet, missionIndex, GamePlay.SkillManager.UsedSkillPoints + GamePlay.SkillManager.SkillPoints,
        _completedMissions);

    }

	public bool IsMissionAvailable(PlanetType planet, int missionIndex, int starsCount, List<SavedMissionParameters> completed)  
    {
        int stars = GetStarsNeededForMission(planet, missionIndex);
        // Enough stars open the mission no matter what progress there is.
        if (starsCount >= stars) { return true; }

        //Хакословно, но идея простая: на каждой планете последовательное прохождение миссий, значит можно сделать проверку
        //Доступности миссии по её планете и индексу. Если игрок находится на третьей планете, проверить, пройдены ли все миссии
        //на первой и второй, после чего проверить если пройдена миссия с индексом меньше или равным текущей, которую мы хотим начать
        return  GameSettings.settings.system.mission_list.Select(x => x.planet).Distinct().Where(x => x < planet).All(p => completed.FindAll(m => m.Planet == p).Count >= Const.PlanetMissionDict[p].Length) 
            && (completed.Count(x => x.Planet == planet) >= missionIndex);
    }

    /// <summary>
    /// Функция высчитывает количество звезд, необходимых для начала миссии
    /// </summary>
    /// <param name="planet">Выбранная планета</param>
    /// <param name="missionIndex">Индекс текущей миссии</param>
    /// <returns>Необходимое количество золотых звезд</returns>
    public int GetStarsNeededForMission(PlanetType planet, int missionIndex)
    {
        // A mission missing from the settings needs 0 stars, so it is always open by star count.
        var missionInfo = GameSettings.settings.system.mission_list.FirstOrDefault(x => x.planet == planet && (x.code - 1 == missionIndex));

        return missionInfo != null ? missionInfo.stars_req : 0;
    }

    /// <summary>
    /// Функция получает информацию о следующей миссии, если игрок победил в текущей
    /// </summary>
    /// <param name="planet">Текущая планета</param> 
    /// <param name="missionIndex">Индекс прошлой миссии</param>
    /// <param name="state">Состояние завершения игры</param>
    /// <returns></returns>
    public MissionInfo GetNextMission(PlanetType planet, int missionIndex, GameState state)
    {
        // A negative index is clamped to the first mission.
        if (missionIndex < 0) { missionIndex = 0; }
        MissionInfo nextMission = new MissionInfo() { Planet = planet, Mission = missionIndex };

        // After a loss or with no result the player stays on the same mission.
        if (state == GameState.Loose || state == GameState.Idle) { return nextMission; }
        if (missionIndex < Const.PlanetMissionDict[planet].Count() - 1)
        {
            nextMission = new MissionInfo() { Planet = planet, Mission = missionIndex + 1 };
        } 
        else if (planet != PlanetType.Planet4Black)
        {
            // Relies on PlanetType values being consecutive; past the last mission of Planet4Black
            // the current mission is returned.
            PlanetType nextPlanet = planet + 1;
            nextMission = new MissionInfo() { Planet = nextPlanet, Mission = 0 };
        }
        return nextMission;
                
    }
    
    /// <summary>
    /// Функция Feed Your Loser в действии. Находит предыдущую пройденную миссию, станцию, сообщает о дополнительной звезде
    /// игроку.
    /// </summary>
    /// <returns>Возвращает информацию о миссии, которая была позелена и планете</returns>
    public SavedMissionParameters FeedLoser()
    {
        // Picks the first record in list order with fewer than 3 stars; null when every record has
        // 3.
        var missionToFeed = _completedMissions.FirstOrDefault(x => x.Stars<3);
        if (missionToFeed != null)
        {
            // The stored score already holds the difficulty multiplier, so none is given here and
            // the merge keeps the stored one.
            GamePlay.GameProgress.SetValue(missionToFeed.Planet, missionToFeed.MissionIndex, missionToFeed.Difficulty,
                                           0f, missionToFeed.Stars + 1);    
        }
        
        return missionToFeed;
    }
}
