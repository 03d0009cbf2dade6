/// <summary>
/// Сохраняемые параметры пройденной миссии
/// </summary>
public class SavedMissionParameters
{
    /// <summary>
    /// Count of fields per saved mission record; GameProgress fills indices 0 to 4 and joins them
    /// with underscores.
    /// </summary>
    public static readonly int NumberOfFields = 5;

    public PlanetType Planet { get; set; }
    public int MissionIndex { get; set; }
    public DifficultyType Difficulty { get; set; }
    public float Score { get; set; }
    public int Stars { get; set; }
}
