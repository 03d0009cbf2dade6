/*
 * Holds the background, effects, stacked effects and speech sound groups behind a static instance.
 * On wake it initialises each group, applies saved volumes and hooks the save event. The effects
 * volume drives the effects, stacked effects and speech groups, and the music volume drives only
 * the background group.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public static readonly int LightVersionDeathEffectSkips = 2;
	public static readonly float LightVersionSoundDelay = 300;
	public static float LightVersionCurrentSoundDelay;

	public SoundGroup background;
	public SoundGroup fx;
	public SoundGroup stackedFx;
	public LocalizedSoundGroup speech;
	
	virtual public void Awake()
	{
		// Set before Initialize, because onBeforeSave later reads the groups through this
		// instance.
		instance = this;

		Initialize();
	}

	virtual protected void Initialize()
	{
		background.Initialize();
		fx.Initialize();
		stackedFx.Initialize();
		speech.Initialize();
		
		// Runs after the groups are initialised, so SetVolume acts on ready groups.
		RestoreVolume();

		EventManager.onBeforeSave += onBeforeSave;
	}

	/// <summary>
	/// восстанавливает усли игрок менял их в паузе когда был перевыбор левела и уже 
	/// сменил их снова например. 
	/// что бы играла музыка снова с установленной громкостью
	/// </summary>
	public void RestoreVolume()
	{
		// When no value is saved, 0.5 is stored and applied, so the next start takes the saved
		// path.
		if (Persist.HasKey(SavedParam.FxVolume))
		{
			var volume = Persist.GetValue<float>(SavedParam.FxVolume.ToString(), 0.5f);
			fx.SetVolume(volume);
			stackedFx.SetVolume(volume);
			speech.SetVolume(volume);
		}
		else
		{
			var volume = 0.5f;
			Persist.SetValue<float>(SavedParam.FxVolume, volume);
			fx.SetVolume(volume);
			stackedFx.SetVolume(volume);
			speech.SetVolume(volume);
		}

		if (Persist.HasKey(SavedParam.MusicVolume))
		{
			var volume = Persist.GetValue<float>(SavedParam.MusicVolume.ToString(), 0.5f);
			background.SetVolume(volume);
		}
		else
		{
			var volume = 0.5f;
			Persist.SetValue<float>(SavedParam.MusicVolume, volume);
			background.SetVolume(volume);
		}
	}

	private void onBeforeSave()
	{
		// Volumes are saved only when the media player is not playing.
		if (!MediaPlayerBinding.isPlaying()){
			Persist.SetValue<float>(SavedParam.FxVolume.ToString(), instance.fx.GetVolume());
			Persist.SetValue<float>(SavedParam.MusicVolume.ToString(), instance.background.GetVolume());
		}
	}
}
