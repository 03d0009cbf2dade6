/*
 * Holds the spawn table for all waves as static state. Each row of UnitPrefabs is a wave and each
 * column a unit slot; a null cell ends a row, and a row whose first cell is null ends the table.
 * StartNextWave opens the next row, then GetNextUnit hands out one unit per call until the row
 * runs out, when it closes the wave and raises onWaveEnd. A Transporter cell takes the following
 * cell as its cargo, so it uses two slots. Setting UnitPrefabs resets all progress, and
 * extendUnitPrefabs appends copies of the last wave.
 */
using UnityEngine;

public class UnitsWave
{
  public static  int   initUnitLevel;
  public static  float stepUnitLevel;


  private static  GameObject[,]   unitsPrefabs;
  private static  int             maxWave;
  /// <summary>
  /// Zero-based index of the running wave; -1 before the first one.
  /// </summary>
  private static  int             currentWave;
  private static  int             currentUnit;

  public static readonly string currentWaveKey = "currentWave";
  public static float WavesInterval = 20f;

  private static bool  inProgress;

  /// <summary>
  /// Filled cells in the current row, cargo cells included, which matches how currentUnit advances.
  /// </summary>
  private static int   unitsInWaveCount;
  
  public static bool IsExtended { get; private set; }

  public static GameObject[,] UnitPrefabs
  {
    get
    {
      return unitsPrefabs;
    }
    set
    {
      if (value == null)
      {
        return;
      }
      IsExtended = false;
      inProgress = false;
      currentWave = -1;
      currentUnit = 0;
      unitsInWaveCount = 0;
      unitsPrefabs = value;
      
      // Without a null first cell every row is a wave.
      maxWave = unitsPrefabs.GetLength(0);
      for (int i = 0; i < unitsPrefabs.GetLength(0); i++)
      {
        if (unitsPrefabs[i, 0] == null)
        {
          maxWave = i;
          break;
        }
      }
      if (Const.DebugMaxWave)
      {
        maxWave = 1;
      }
    }
  }

  public static void extendUnitPrefabs(int count)
  {
    // With a single wave, including the debug limit, no waves are added and IsExtended stays
    // false.
    if (maxWave == 1)
    {
      return;
    }

    IsExtended = true;

    if (unitsPrefabs != null && count > 0)
    {
      // Added waves copy the last real wave; the new table keeps every column.
      GameObject[,] extendedPrefabs = new GameObject[maxWave + count, unitsPrefabs.GetLength(1)];

      // Rows past the old maxWave are not carried over. E.g. maxWave 3 and count 2 give five rows,
      // and rows 3 and 4 copy row 2.
      for (int i = 0; i < maxWave + count; i++)
      {
        if (i < maxWave)
        {
          for (int j = 0; j < unitsPrefabs.GetLength(1); j++)
          {
            extendedPrefabs[i, j] = unitsPrefabs[i, j];
          }
        }
        else
        {
          for (int j = 0; j < unitsPrefabs.GetLength(1); j++)
          {
            extendedPrefabs[i, j] = unitsPrefabs[maxWave - 1 , j];
          }
        }
      }

      unitsPrefabs  = extendedPrefabs;
      maxWave      += count;
    }
  }

  public static int getUnitLevel()
  {
    // Truncates toward zero: e.g. initUnitLevel 1, stepUnitLevel 0.5 and wave 3 give 2.5, stored
    // as 2, then clamped to the trike's kit range.
    int level = (int)( initUnitLevel + stepUnitLevel * currentWave);

    return Mathf.Clamp (level, GameSettings.settings.parsed_unit_list [XmlTagsUnitType.trike].minKit, GameSettings.settings.parsed_unit_list [XmlTagsUnitType.trike].maxKit);
  }

  public static Container GetNextUnit()
  {
    // Calls after a wave has closed return here, so onWaveEnd is raised only once per wave.
    if (!inProgress || currentWave < 0 || unitsPrefabs == null)
    {
      return null;
    }

    if (currentWave <= unitsPrefabs.GetUpperBound(0)
    &&  currentUnit < unitsPrefabs.GetLength(1)
    &&  unitsPrefabs[currentWave, currentUnit] != null)
    {
      myGUI.Command(iTween.Hash("DecrementCurrentWaveIndicator"   // decrement wave indicator
                              , 0
                              ));
      Container newUnit = ObjectPool.Get(unitsPrefabs[currentWave, currentUnit]);
      // The cell after a Transporter is consumed as its cargo, so currentUnit advances twice.
      if (unitsPrefabs [currentWave, currentUnit].name == "Transporter") {
        currentUnit++;
        ((TransporterGunController)newUnit.Shoot).SetCargo (unitsPrefabs [currentWave, currentUnit]);
      }
      currentUnit++;
      
      if (EventManager.onSpawnUnit != null)
      {
        EventManager.onSpawnUnit();
      }
      
      if (GamePlay.GameTutorial != null)
      {
        GamePlay.GameTutorial.ShowTutorial(TutorialEvents.FirstEnemyUnitAppear, newUnit, new Vector3(0f, 10f, 0f), 3.0f);
      }

      return newUnit;
    }

    // Reached when the row has no more filled cells.
    inProgress = false;
    
    if (EventManager.onWaveEnd != null)
    {
      EventManager.onWaveEnd();
    }
    return null;
  }

  public static bool StartNextWave()
  {
    currentUnit = 0;

    // currentWave is incremented after this check, so it stops at maxWave-1, the last filled row.
    if (currentWave < maxWave - 1)
    {
      inProgress = true;
      currentWave++;
      unitsInWaveCount = unitsPrefabs.GetLength(1);
      // Counts slots up to the first null; a full row counts every column.
      for (int i = 0; i < unitsPrefabs.GetLength(1); i++)
      {
        if (unitsPrefabs[currentWave, i] == null)
        {
          unitsInWaveCount = i;
          break;
        }
      }
      
      if (EventManager.onWaveStart != null)
      {
        EventManager.onWaveStart();
      }
      return true;
    }

    return false;
  }
  
  public static bool InProgress
  {
    get 
    {
      return inProgress;
    }
  }
  
  public static int MaxWave
  {
    get
    {
      if (unitsPrefabs == null)
      {
        return -1;
      }

      return maxWave;
    }
  }

  public static int CurrentWave
  {
    get
    {
      // One-based for display: -1 before the first wave shows 0. The setter is the inverse, e.g.
      // setting 3 stores 2.
      return currentWave < maxWave ? currentWave + 1 : maxWave;
    }
    
    set
    {
      currentWave = value - 1;
    }
  }

  public static string GetUnitNameInWave (int wave)
  {
    if (wave < 0 || wave >= maxWave || unitsPrefabs == null)
    {
      return null;
    }
    return unitsPrefabs[wave, 0].name;
  }

  public static int GetLengthOfWave(int wave)
  {
    if (wave < 0 || wave >= maxWave || unitsPrefabs == null)
    {
      return 0;
    }

    var unitInWave = 0;
    var isTransport = false;

    while (unitInWave < unitsPrefabs.GetLength(1) && unitsPrefabs[wave, unitInWave] != null)
    {
      if(isTransport==false && unitsPrefabs[wave, unitInWave].name == "Transporter")
        isTransport=true;
      unitInWave++;
    }

    // Halves the cell count when a Transporter is present, e.g. six cells give 3.
    if(isTransport)
      unitInWave/=2;
    
    return unitInWave;
  }

  public static int getRemainingWavesCount()
  {
    // Zero while the last wave runs: e.g. maxWave 5 and currentWave 4 give 0.
    return maxWave - 1 - currentWave;
  }

  public static int getRemainingUnitsInWaveCount()
  {
    // Counts cells rather than units, so a transporter with its cargo counts as two.
    return unitsInWaveCount - currentUnit;
  }
}
