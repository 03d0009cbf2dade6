/*
 * Shows a strip of indicators, one for each remaining wave and 90 units apart, running leftward
 * from a start offset. During the countdown the whole menu slides right by one step per wave
 * interval. Update runs a state machine set through the static State: Start launches the next
 * wave, and Finished returns the current indicator and resumes the countdown. Command with
 * DecrementCurrentWaveIndicator counts down the units of the current wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuNextWave : MenuBase
{
	public GameObject[] IconsPrefabs;
	public GameObject ButtonPrefab;
	public GameObject[] HintPrefabs;
	public Vector2 IPhoneInitialPosition = Vector2.zero;
	
	/// <summary>
	/// Overwritten from UnitsWave.WavesInterval in PostWakeUp.
	/// </summary>
	private float WaveInterval = 20;
	
	private static float INDICATORS_Y = 35.0f;
	private static float INDICATORS_X_STEP = 90.0f;
	
	/// <summary>
	/// Static and set in PostWakeUp. The thresholds below read it, so before that they use the last
	/// value, or 0 at first.
	/// </summary>
	private static float MissionTaskOffset;
	
	// additional, seprate value for android
	private static float AndroidScreenOffset
	{
		get
		{
			return Const.ScreenWidthDelta * CameraGUI.OrthoSizeScale;	
		}
	}
	
	public static float INDICATORS_RIGHT_THRESHOLD // max x for indicator
	{
		get
		{
			// Without offsets the right edge is 820, or 675 on iPhone. The left edge is 470/325
			// and the full-alpha edge is 770/625.
			return (Main.IsIphoneVersion ? 675 : 820) - MissionTaskOffset + AndroidScreenOffset;
		}
	}
	public static float INDICATORS_LEFT_THRESHOLD // min x for indicator
	{
		get
		{
			return (Main.IsIphoneVersion ? 325 : 470) - MissionTaskOffset + AndroidScreenOffset;
		}
	}
	
	public static float INDICATORS_FULL_ALPHA_THRESHOLD // full_alpha_treshold
	{
		get
		{
			return (Main.IsIphoneVersion ? 625 : 770) - MissionTaskOffset + AndroidScreenOffset;
		}
	}
	public static WaveState State {get;set;}
	
	protected override void PostInit()
	{
		if(Main.IsIphoneVersion)
		{
			InitialPosition = IPhoneInitialPosition;
		}
		
		// The start position is moved left by the mission-task offset plus the screen width
		// offset.
		InitialPosition.x -= Const.NextWaveOffsets[ GamePlay.VictoryTrigger.MissionTask ] + AndroidScreenOffset;
		
		CreateIndicators();	
		Instance = this;
		currentActiveIndicator = 0;
	}
	
	protected override void PostWakeUp()
	{
		MissionTaskOffset = Const.NextWaveOffsets[ GamePlay.VictoryTrigger.MissionTask ];
		
		WaveInterval = UnitsWave.WavesInterval;
		SetIndicatorPosition();
		State = WaveState.CountDownToNextWave;
		
		if( Main.IsIphoneVersion ) // scale the sprites in the indicator window
			myTransform.localScale = Vector3.one * 0.8f;
	}
	
	private void CreateIndicators()
	{
		if (UnitsWave.MaxWave <= 0)
		{
			return;
		}
		// Capacity is MaxWave, but only the waves from CurrentWave onward get an indicator.
		unitIndicators = new List<Container>(UnitsWave.MaxWave);

		for (int i = UnitsWave.CurrentWave; i < UnitsWave.MaxWave; i++)
		{		
			Container c = ObjectPool.Get(ButtonPrefab);
			c.myTransform.parent = myTransform;
			c.Button.SetParentMenu(this);
			unitIndicators.Add(c);
		}
	}
	
	/// <summary>
	/// Adds ten more pooled indicators to the list without positioning them.
	/// </summary>
	private void createAdditionalIndicators()
	{
		for( int i = 0; i < 10; i++ )
		{
			Container c = ObjectPool.Get( ButtonPrefab );
			c.myTransform.parent = myTransform;
			c.Button.SetParentMenu( this );
			unitIndicators.Add( c );
		}
	}
	
	private void SetIndicatorPosition() // positioning
	{	
		if (unitIndicators == null)
		{
			return;
		}
		
		float leftOffset = 0;
		// After the first wave, the first indicator is placed one unit left of the right edge.
		// With edge 820 and InitialPosition.x 600, leftOffset is 219.
		if (UnitsWave.CurrentWave > 0 )
		{
			leftOffset += INDICATORS_RIGHT_THRESHOLD - InitialPosition.x - 1; // set the offset away from right threshold, b/c the indicators are popping out from the box inside
		}
		
		for (int i = 0; i < unitIndicators.Count; i++)
		{			
			// Indicator i stands for wave CurrentWave + i and sits at x = leftOffset − 90·i, y =
			// 35. Each starts fully transparent.
			unitIndicators[i].WakeUp(new Vector2(i * -INDICATORS_X_STEP + leftOffset, INDICATORS_Y));
			unitIndicators[i].Button.SetIcon(GetIcon(UnitsWave.GetUnitNameInWave(i + UnitsWave.CurrentWave)));
			unitIndicators[i].Button.SubStringDigital = UnitsWave.GetLengthOfWave(i + UnitsWave.CurrentWave);
			unitIndicators[i].Button.SetAlpha(0.0f);
			(unitIndicators[i].Button as ButtonHinted).Hint =
				getHint( UnitsWave.GetUnitNameInWave( i + UnitsWave.CurrentWave ) );
		}
	}
	
	void Update()
	{
		switch (State)
		{
		case WaveState.Start:
		{
			UnitsWave.StartNextWave();
			if (EventManager.UpdateMissionTaskIndicator != null)
			{
				EventManager.UpdateMissionTaskIndicator();	
			}
			
			SoundManager.instance.speech.Play(SoundTrack.Waves_NewWave);
			State = WaveState.InProgress;
			break;
		}
		case WaveState.InProgress:
		{
			break;
		}
		case WaveState.Finished:
		{
			// The finished wave's indicator goes back to the pool, and the index moves on so
			// Command targets the next one.
			unitIndicators[currentActiveIndicator].ReturnToPool();
			
			currentActiveIndicator++;
			
			State = WaveState.CountDownToNextWave;
			break;
		}
		case WaveState.CountDownToNextWave:
		{
			// With a step of 90 and an interval of 20, the speed is 4.5 units per second: one slot
			// per wave interval, in scaled time.
			float velocity = INDICATORS_X_STEP / WaveInterval;
			myTransform.position = new Vector3(myTransform.position.x + velocity * Time.deltaTime, myTransform.position.y, myTransform.position.z);
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
	public override void Command(Hashtable args)
	{
		if (args.Contains("DecrementCurrentWaveIndicator"))
		{
			// SubStringDigital holds the units left. From 3 it goes to 2, then 1, and the next
			// decrement finishes the wave instead of showing 0.
			int current = unitIndicators[currentActiveIndicator].Button.SubStringDigital;
			if(current > 1)
			{
				unitIndicators[currentActiveIndicator].Button.SubStringDigital = --current;
			}
			else
			{
				State = WaveState.Finished;
			}
			
		}
	}
	
	public static MenuNextWave Instance;
	
	private List<Container> unitIndicators;
	private int currentActiveIndicator;

	/// <summary>
	/// Unknown names fall back to the first icon, the same as Trike.
	/// </summary>
	private GameObject GetIcon(string unitName)
	{
		GameObject icon = IconsPrefabs[0];
		switch (unitName)
		{
		case "Trike":
		{
			icon=IconsPrefabs[0];
			break;
		}
		case "Buggy":
		{	
			icon=IconsPrefabs[1];
			break;
		}
		case "Ifv":
		{
			icon=IconsPrefabs[2];
			break;
		}
		case "Transporter":
		{
			icon=IconsPrefabs[3];
			break;
		}
		case "Tank":
		{
			icon=IconsPrefabs[4];
			break;
		}
		case "RocketLauncher":
		{
			icon=IconsPrefabs[5];
			break;
		}
		case "Amphibian":
		{
			icon=IconsPrefabs[6];
			break;
		}
		case "Digger":
		{
			icon=IconsPrefabs[7];
			break;
		}
		}
		return icon;
	}

	
	private GameObject getHint(string unitName)
	{
		GameObject hint = null;
		switch (unitName)
		{
		case "Trike":
		{
			hint = HintPrefabs[0];
			break;
		}
		case "Buggy":
		{	
			hint = HintPrefabs[1];
			break;
		}
		case "Ifv":
		{
			hint = HintPrefabs[2];
			break;
		}
		case "Transporter":
		{
			hint = HintPrefabs[3];
			break;
		}
		case "Tank":
		{
			hint = HintPrefabs[4];
			break;
		}
		case "RocketLauncher":
		{
			hint = HintPrefabs[5];
			break;
		}
		case "Amphibian":
		{
			hint = HintPrefabs[6];
			break;
		}
		}
		return hint;
	}
}
