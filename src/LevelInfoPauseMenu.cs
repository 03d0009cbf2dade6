/*
 * Takes a text box from the object pool each time the menu wakes, placing it under the menu's own
 * transform at a serialized position. It returns the box to the pool when the menu hibernates.
 */
using System.Collections;
using UnityEngine;

public class LevelInfoPauseMenu : MenuBase
{	
	[SerializeField]
	private GameObject _loadedLevelTextBoxPrefab;
	[SerializeField]
	private Vector3 _textBoxPosition;
	
	private Container _loadedLevelTextBox;
	
	public override void WakeUp_DontCallMeManually()
	{
		base.WakeUp_DontCallMeManually();
		
		_loadedLevelTextBox = ObjectPool.Get(_loadedLevelTextBoxPrefab);
		_loadedLevelTextBox.WakeUp(myTransform, _textBoxPosition);
	}
	
	public override void Hibernate_DontCallMeManually()
	{
		base.Hibernate_DontCallMeManually();
		
		_loadedLevelTextBox.ReturnToPool();
		// Cleared so that hibernating twice cannot return the same box twice.
		_loadedLevelTextBox = null;
	}

	public override void Command(Hashtable args)
	{
		
	}
}
