/*
 * Builds the mission briefing box from pooled pieces: header, key and value prefabs, each placed
 * at a matching local position. It then fills their texts from the current mission, the victory
 * trigger and the wave counts. It also sets GamePlay.MissionIndex from the loaded scene, pins the
 * box on screen and adds an optional unpause button. Hibernating returns every piece to the pool.
 * Each wake builds everything again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LoadedLevelTextBox : TextBox
{
	public GameObject UnpauseButton;
	
	/// <summary>
	/// Parallel to HeadersPos: entry i is placed at HeadersPos[i]. WakeUp writes into header slots
	/// 1, 2 and 4, so those slots must hold TextBox objects.
	/// </summary>
	public GameObject[] Headers;
	public Vector2[] HeadersPos;
	
	/// <summary>
	/// Key labels are created only for missions won by killing all units. Values are created for
	/// every mission.
	/// </summary>
	public GameObject[] Keys;
	public GameObject[] Values;
	public Vector2[] KeyPos;
	public Vector2[] ValPos;
		
	public float YPosition = 300;
	
	private Container _unpauseButton;
	private Container[] _keys;
	private Container[] _vals;
	private Container[] _headers;
	
	public override void Hibernate_DontCallMeManually()
	{
		base.Hibernate_DontCallMeManually();
		// DestroyInstances accepts null arrays, so pieces that were never created need no separate
		// check here.
		DestroyInstances(_keys);	
		DestroyInstances(_vals);
		DestroyInstances(_headers);
		
		if (_unpauseButton != null)
		{
			_unpauseButton.ReturnToPool();
			_unpauseButton = null;
		}
	}
	
	public override void WakeUp_DontCallMeManually()
	{
		base.WakeUp_DontCallMeManually();
		InstantiatePrefabs(Headers, HeadersPos, out _headers);
		// For other mission types InstantiatePrefabs is not called for keys, and _keys keeps
		// whatever it held before.
		if (GamePlay.VictoryTrigger.MissionTask == VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled)
		{
			InstantiatePrefabs(Keys, KeyPos, out _keys);
		}
		InstantiatePrefabs(Values, ValPos, out _vals);
		
		
		// Mission codes are 1-based while the planet mission index is 0-based: index 0 matches
		// code 1. FirstOrDefault yields null when no mission matches.
		XmlMission currentMission = GameSettings.settings.system.mission_list.FirstOrDefault(x => x.planet == GamePlay.PlanetType && x.code == (MenuMissionSelection.GetCurrentPlanetMissionIndex(GamePlay.PlanetType) + 1));
		
		// Header 1 shows the mission title in upper case, passed as a text parameter.
		TextBox currentTextBox = _headers[1].myTransform.GetComponent<TextBox>();
		currentTextBox.TextParamList = new List<string> { Strings.Get(currentMission.title_string_id).ToUpper() };
		currentTextBox.UpdateText();
		
		currentTextBox = _headers[2].myTransform.GetComponent<TextBox>();
		currentTextBox.StringID = Const.StringIdGameHint;
		currentTextBox.UpdateText();
		
		currentTextBox = _headers[4].myTransform.GetComponent<TextBox>();
		currentTextBox.Text = string.Format(Strings.Get(Const.StringIdMissionTargetTemplate), Strings.Get(Const.MissionTargetsDictionary[currentMission.task]));
		// Without the key row, the target line is moved 10 units up its local y axis.
		if (GamePlay.VictoryTrigger.MissionTask != VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled)
		{
			currentTextBox.transform.Translate(0,10,0);
		}

		currentTextBox.UpdateText();

		currentTextBox = _vals[0].myTransform.GetComponent<TextBox>();
		// Value 0 shows the remaining wave count only for kill-all missions; otherwise its
		// parameter is an empty string.
		currentTextBox.TextParamList = new List<string> { GamePlay.VictoryTrigger.MissionTask == VictoryTrigger.VictoryTriggerTypes.AllUnitsKilled ? UnitsWave.getRemainingWavesCount().ToString() : string.Empty };
		currentTextBox.UpdateText();
		
		int tipStringId;
		// Draws random hints until one differs from the mission's own hint, which value 2 already
		// shows. Random.Range with ints excludes the upper bound, so the index stays within the
		// hint list.
		do
		{
			int hintIndex = Random.Range(0, GameSettings.settings.hints_list.Count());
			tipStringId = GameSettings.settings.hints_list[hintIndex].hint_string_id;
		}
		while(tipStringId == currentMission.hint_string_id);
		
		currentTextBox = _vals[1].myTransform.GetComponent<TextBox>();
		currentTextBox.StringID = tipStringId;
		currentTextBox.UpdateText();
		
		currentTextBox = _vals[2].myTransform.GetComponent<TextBox>();
		currentTextBox.StringID = currentMission.hint_string_id;
		currentTextBox.UpdateText();
		
		{
			// Defaults to mission 1. The scan keeps the last scene whose name matches the loaded
			// level, stored 1-based: a match at i = 2 gives 3.
			int index = 1;
			for( int i = 0; i < Const.PlanetMissionDict[GamePlay.PlanetType].Length; i++ )
			{
				if(UnityEngine.Application.loadedLevelName == Const.PlanetMissionDict[GamePlay.PlanetType][i].SceneName)
				{
					index = i + 1;
				}
			}
			
			GamePlay.MissionIndex = index;
		}
							
		transform.position = new Vector3(512, YPosition, 0);
		
		if (UnpauseButton != null)
		{
			_unpauseButton = ObjectPool.Get(UnpauseButton);
			// The unpause button takes the text box's Size before it wakes.
			_unpauseButton.Button.ButtonSize = Size;
			_unpauseButton.WakeUp(myTransform, Vector3.zero);
		}
		
		// Reapplies the same position after one second. WaitForSeconds counts scaled time, so it
		// waits longer while timeScale is 0.
		StartCoroutine(CheckPosition());
	}
	
	private IEnumerator CheckPosition()
	{
		yield return new WaitForSeconds(1);
		transform.position = new Vector3(512, YPosition, 0);
	}
	
	/// <summary>
	/// Builds pieces only when both arrays exist and have equal length; otherwise instances is
	/// null. A null prefab leaves a null slot, so indices still line up with positions.
	/// </summary>
	private void InstantiatePrefabs(GameObject[] prefabs, Vector2[] prefabPositions, out Container[] instances)
	{
		if (prefabs != null &&
			prefabPositions != null &&
			prefabs.Length == prefabPositions.Length)
		{
			instances = new Container[prefabs.Length];
	        for (int i = 0; i < instances.Length; i++)
	        {
				if (prefabs[i] != null)
				{
					instances[i] = ObjectPool.Get(prefabs[i]);
					instances[i].WakeUp(myTransform, prefabPositions[i]);
				}
				else
				{
					instances[i] = null;
				}
			}
		}
		else
		{
			instances = null;	
		}
	}
	
	/// <summary>
	/// Returns each live piece to the pool and clears its slot, so a second call does nothing. The
	/// array itself is kept.
	/// </summary>
	private static void DestroyInstances(Container[] instances)
	{
		 if (instances != null)
        {
        	for (int i = 0; i < instances.Length; i++)
        	{
        		if (instances[i] != null)
        		{
        			instances[i].ReturnToPool();
					instances[i] = null;
        		}
        	}
        }
	}
}
