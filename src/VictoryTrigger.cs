/*
 * Tracks a mission's active victory conditions and raises OnTrigger when one is met. Each
 * condition is a key in _triggerParameterList with its threshold. Add and Remove keep the
 * dictionary and the EventManager subscriptions in step, so a handler is attached only while its
 * condition is present. The handlers check their condition again on each matching game event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class VictoryTrigger
{
  public enum VictoryTriggerTypes
  {
    AllUnitsKilled,
    EarnedMoney,
    EnemyBuildingsDestroyed,
    TowerPlaceBuilding,
  }

  public delegate void TriggerEventHandler(VictoryTriggerTypes  trigger);
  public event TriggerEventHandler                              OnTrigger;

  private readonly Dictionary<VictoryTriggerTypes, float> _triggerParameterList;

  public VictoryTrigger()
  {
    _triggerParameterList                 = new Dictionary<VictoryTriggerTypes, float>();
  }

  public int                    MoneyNeeded   { get { return _triggerParameterList.ContainsKey(VictoryTriggerTypes.EarnedMoney) ? (int)_triggerParameterList[VictoryTriggerTypes.EarnedMoney] : 0; } }
  /// <summary>
  /// If no condition other than AllUnitsKilled is present, FirstOrDefault yields a default pair
  /// whose Key is AllUnitsKilled, the first enum value.
  /// </summary>
  public VictoryTriggerTypes    MissionTask   { get { return _triggerParameterList.FirstOrDefault(x => x.Key!=VictoryTriggerTypes.AllUnitsKilled).Key; } }

  public void Reset()
  {
    Remove(VictoryTriggerTypes.AllUnitsKilled);
    Remove(VictoryTriggerTypes.EarnedMoney);
    Remove(VictoryTriggerTypes.EnemyBuildingsDestroyed);
    Remove(VictoryTriggerTypes.TowerPlaceBuilding);
    // Remove unsubscribes and drops each entry; the dictionary is cleared after.
    _triggerParameterList.Clear();
  }
  
  public void Add(VictoryTriggerTypes trigger)
  {
    Add(trigger, 0f);
  }

  public void Add(VictoryTriggerTypes trigger, float parameter)
  {
    // A repeated Add is ignored and keeps the first parameter, so no handler is subscribed twice.
    if (!_triggerParameterList.ContainsKey(trigger))
    {
      _triggerParameterList.Add(trigger, parameter);
      switch (trigger)
      {
        case VictoryTriggerTypes.AllUnitsKilled:
          EventManager.onUnitDestroy += onUnitDestroyed;
          break;
        
        
        case VictoryTriggerTypes.EarnedMoney:
          EventManager.onMoneyChange += onMoneyChanged;
          break;
        
        case VictoryTriggerTypes.EnemyBuildingsDestroyed:
          EventManager.onMainDestructableObjectDied += onEnemyBuildingDestroy;
          break;
        
        case VictoryTriggerTypes.TowerPlaceBuilding:
          EventManager.ExpectedTowerBuildOnPlace += onExpectedTowerBuildOnPlace;
          break;
      }
    }
  }

  public void Remove(VictoryTriggerTypes trigger)
  {
    if (_triggerParameterList.ContainsKey(trigger))
    {
      switch (trigger)
      {
        case VictoryTriggerTypes.AllUnitsKilled:
          EventManager.onUnitDestroy -= onUnitDestroyed;
          break;


        case VictoryTriggerTypes.EarnedMoney:
          EventManager.onMoneyChange -= onMoneyChanged;
          break;

        case VictoryTriggerTypes.EnemyBuildingsDestroyed:
          EventManager.onMainDestructableObjectDied -= onEnemyBuildingDestroy;
          break;

        case VictoryTriggerTypes.TowerPlaceBuilding:
          EventManager.ExpectedTowerBuildOnPlace -= onExpectedTowerBuildOnPlace;
          break;
      }
      _triggerParameterList.Remove(trigger);
    }
  }
  
  private void onExpectedTowerBuildOnPlace(Container container)
  {
    checkTowerPlaceBuilding();
  }

  private void checkTowerPlaceBuilding()
  {
    if (!_triggerParameterList.ContainsKey(VictoryTriggerTypes.TowerPlaceBuilding))
    {
      return;
    }

    // E.g. a parameter of 3 fires on the third built place and again on every later build event.
    if (BuildPlace.BuiltCount >= (int)_triggerParameterList[VictoryTriggerTypes.TowerPlaceBuilding])
    {
      if (OnTrigger != null)
      {
        OnTrigger(VictoryTriggerTypes.TowerPlaceBuilding);
      }
    }

  }
  
  private void onUnitDestroyed(Container container)
  {
    // Destroying a transport-type unit does not run the check.
    if (container.Shoot.UnitType != XmlTagsUnitType.transport)
    {
      checkAllUnitsKilled();
    }
  }

  private void checkAllUnitsKilled()
  {
    // Fires only on the last wave, with no live units and no cells left to spawn in that wave.
    if (UnitsWave.getRemainingWavesCount() == 0 && UnitController.UnitCount == 0 && UnitsWave.getRemainingUnitsInWaveCount () <= 0)
    {
      if (OnTrigger != null)
      {
        OnTrigger(VictoryTriggerTypes.AllUnitsKilled);
      }
    }

  }

  private void onMoneyChanged(float delta)
  {
   checkEarnedMoney();
  }
  
  private void checkEarnedMoney()
  {
    if (!_triggerParameterList.ContainsKey(VictoryTriggerTypes.EarnedMoney))
    {
      return;
    }

    if ((int)GamePlay.GameStatistics.missionStatistics.moneyDeposit >= (int)_triggerParameterList[VictoryTriggerTypes.EarnedMoney])
    {
      if (OnTrigger != null)
      {
        // Unsubscribing before raising makes this fire once. With no listener nothing is removed,
        // and checks go on.
        EventManager.onMoneyChange -= onMoneyChanged;
        OnTrigger(VictoryTriggerTypes.EarnedMoney);
      }
    }
  }

  private void onEnemyBuildingDestroy()
  {
    // Fires on every destroyed main object; no threshold is read.
    if (OnTrigger != null)
    {
      OnTrigger(VictoryTriggerTypes.EnemyBuildingsDestroyed);
    }
  }
};
