/*
 * Holds eight shared wave maps, indexed by a unit type id, and throttles how often they are
 * recalculated. init must run first, and initWaveMap builds and computes a map once. Refresh
 * requests mark the maps dirty, and recalculateWaveMaps, called each frame, recomputes every built
 * map once the cooldown has run out. Units ask the map for their type which cell to move to next.
 */
using UnityEngine;

public static class Pathing
{
    private static WaveMap[] waveMaps;
    private static bool waveMapRecalculate = true;
    private static float recalculateTimer;
    public static string[] unitNames;

    public static void init()
    {
        waveMaps = new WaveMap[8];

        for (int i = 0; i < waveMaps.Length; i++)
        {
            waveMaps[i] = new WaveMap();
        }

        recalculateTimer = 0;

        unitNames = new string[8];
        for (int i = 0; i < unitNames.Length; i++)
        {
            unitNames[i] = string.Empty;
        }

    }

    public static void initWaveMap(int waveMapIndex, GameObject forObjectType)
    {
        if (!waveMaps[waveMapIndex].isInited)
        {
            waveMaps[waveMapIndex].init(forObjectType);
            waveMaps[waveMapIndex].calculate();
        }
    }

    public static void UpdateTerrainResistanceMaps()
    {
        if (waveMaps == null) return;
        for (int i = 0; i < waveMaps.Length; i++)
        {
            if (waveMaps[i].isInited)
            {
                waveMaps[i].UpdateTerrainResistanceMap();
            }
        }
    }

    public static void recalculateWaveMaps()
    {
        // The timer counts down by frame time and restarts only when a built map is recalculated.
        // A refresh requested while it runs waits until it drops below zero, and
        // forceRefreshWaveMaps sets it to -1 so the next call recomputes at once.
        if (recalculateTimer < 0)
        {
            if (waveMapRecalculate)
            {
                for (int i = 0; i < waveMaps.Length; i++)
                {
                    if (waveMaps[i].isInited)
                    {
                        recalculateTimer = Const.WAVEMAP_RECALC_PERIOD;
                        waveMaps[i].calculate();
                    }
                }
                waveMapRecalculate = false;
            }
        }
        else
        {
            recalculateTimer -= Time.deltaTime;
        }
    }

    public static void refreshWaveMaps()
    {
        waveMapRecalculate = true;
    }

    public static void forceRefreshWaveMaps()
    {
        waveMapRecalculate = true;
        recalculateTimer = -1; //force recalculate path
    }

    public static Cell getNextCell(Container unit)
    {
        // UnitTypeID selects the wave map, so it has to be below eight.
        return waveMaps[unit.Move.UnitTypeID].getNextCell(unit);
    }

    public static Cell getNextCell(Container unit, Cell forCell)
    {
        return waveMaps[unit.Move.UnitTypeID].getNextCell(forCell);
    }

    public static float getUnitWaveValueInCell(int waveMapIndex, Cell cell)
    {
        // An index at or past the array length gets 999999 instead of throwing.
        return (waveMapIndex < waveMaps.Length) ? waveMaps[waveMapIndex].getWaveValue(cell) : 999999f;
    }

    public static void debugShowWaveMap()
    {
    }
}
