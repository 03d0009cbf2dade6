using System.Collections;
using UnityEngine;

public class LevelInfoMenu : MenuBase
{
	public GameObject LoadedLevelBlock;
	/// <summary>
	/// Field initialisers need Const.ScreenHeight to be a compile-time constant.
	/// </summary>
	public float YPosition = Const.ScreenHeight / 2f + 120;
	private Container _loadedLevelBlock;
	public static bool IsLevelLoaded = false;
	
	protected override void PostWakeUp()
	{
		EventManager.onInitialRotationFinished += MoveAndDestroyTextBox; // destroy the box as soon as the rotation is over
		if (LoadedLevelBlock != null)
		{
			_loadedLevelBlock = ObjectPool.Get(LoadedLevelBlock);
			// Starts the block off-screen to the left; MoveAndDestroyTextBox later sweeps it off
			// to the right.
			_loadedLevelBlock.WakeUp(new Vector3(-Const.ScreenWidth - 150, YPosition, 0));
			buttons[0].WakeUp(myTransform);
		}

		if( GamePlay.PlanetType != PlanetType.Planet4Black )
		{
			SoundManager.instance.speech.Play(SoundTrack.GameState_MissionBegin);
		}
		else
		{
			SoundManager.instance.speech.Play(SoundTrack.GameState_FinalMission);
		}
	}
	
	private void MoveAndDestroyTextBox()
	{
		// Once only: OnMenuHide raises the same event, which would hide the menu (and reset the
		// time scale) again and again.
		EventManager.onInitialRotationFinished -= MoveAndDestroyTextBox;
		// Without a block there is nothing to sweep away: the briefing ends at once.
		if (_loadedLevelBlock == null)
		{
			Hide();
			return;
		}
		
		float duration = 0.5f;
		iTween.MoveTo(_loadedLevelBlock.myGameObject, iTween.Hash("position",new Vector3(Const.ScreenWidth + 1050, YPosition, 0),
                                                                    "time", duration,
                                                                    "easetype", "easeInQuad",
                                                                    "oncomplete", "DestroyTextBox",
                                                                    "oncompletetarget", gameObject,
                                                                    "ignoretimescale",true));
	}
	
	private void DestroyTextBox()
	{
		Hide();
	}
	
	protected override void processFocusLoss()
	{
		// Losing focus ends the intro the same way the rotation finishing does.
		if (EventManager.onInitialRotationFinished != null)
			EventManager.onInitialRotationFinished();
	}
	
	protected override void OnMenuShow()
	{
		// All buttons are locked while the briefing is shown; OnMenuHide unlocks them.
		ButtonBase.AreButtonsDisabled = true;
	}
	
	protected override void OnMenuHide()
	{
		// Hiding the briefing unpauses the game and stops the intro camera rotation.
		Time.timeScale = 1;
		IsLevelLoaded = true;
		ButtonBase.AreButtonsDisabled = false;
		
		CameraGame.StopRotation();
		if (EventManager.onInitialRotationFinished != null)
			EventManager.onInitialRotationFinished();
			
		if( EventManager.onDestroyLoadedLevelTextBox != null )
		{
			EventManager.onDestroyLoadedLevelTextBox();
		}
		
		// No block to return when no LoadedLevelBlock prefab was set.
		if (_loadedLevelBlock != null)
			_loadedLevelBlock.ReturnToPool();
	}
	
	public override void Command(Hashtable args)
	{
		
	}
}
