/*
 * End-of-game congratulations screen. Title and text boxes are pooled once at init and placed on
 * each wake. Each wake also starts the mission music and a delayed speech track, spawns four
 * fireworks and scales the layout for the iPhone build. Its OK button names this menu as the
 * credits' preceder, opens the credits and returns the menu to the pool. Hibernate disables the
 * boxes and destroys the fireworks.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ButtonCongratulationsOk : ButtonBase
{
	protected override void Action()
	{
		MenuCredits.Preceeder = CreditsPreceeder.MenuCongratulations;
		myGUI.ShowMenu("MenuCredits");
		parentMenu.ReturnToPool();
	}
}

public class MenuCongratulations : MenuBase
{
	public GameObject TitleBoxPrefab;
	public GameObject TextBoxPrefab;
	public GameObject SalutePrefab;

	private Container _titleBox;
	private Container _textBox;
	private List<GameObject> _salutes = new List<GameObject>();

	/// <summary>
	/// Offsets are in base units, multiplied by the iPhone scale on that build; for example, with
	/// scale s the OK button sits at (0, -230·s).
	/// </summary>
	private Vector2 _buttonOkPosition = new Vector2(0, -230) * (Main.IsIphoneVersion ? Const.DefaultIPhoneScale : 1f);
	private Vector2 _titlePosition = new Vector2(0, 190) * (Main.IsIphoneVersion ? Const.DefaultIPhoneScale : 1f);
	private Vector2 _textPosition = new Vector2(0, 250) * (Main.IsIphoneVersion ? Const.DefaultIPhoneScale : 1f);

	public override void Init_DontCallMeManually()
	{
		base.Init_DontCallMeManually();

		if (TitleBoxPrefab != null)
		{
			_titleBox = ObjectPool.Get(TitleBoxPrefab);
			_titleBox.myTransform.parent = myTransform;
		}

		if (TextBoxPrefab != null)
		{
			_textBox = ObjectPool.Get(TextBoxPrefab);
			_textBox.myTransform.parent = myTransform;
		}
	}

	protected override void PostWakeUp()
	{
		base.PostWakeUp();
		// StopAll runs first, so the mission track replaces whatever background music was playing
		// instead of layering over it.
		SoundManager.instance.background.StopAll();
		SoundManager.instance.background.Play(SoundTrack.BackgroundMission);

		SoundManager.instance.speech.PlayWithDelay(SoundTrack.Menu_Congratulations, 2);

		if (_textBox != null)
		{
			_textBox.WakeUp(_textPosition);
		}

		if (_titleBox != null)
		{
			_titleBox.WakeUp(_titlePosition);
		}

		// Relies on the OK button being the first entry in the inherited buttons list.
		buttons[0].WakeUp(_buttonOkPosition);

		if (SalutePrefab != null)
		{
			// Four fireworks are instantiated on each wake rather than pooled, and they stay
			// children of this menu until it hibernates.
			for (int i = 0; i < 4; i++)
			{
				Object obj = Instantiate(SalutePrefab);
				(obj as GameObject).transform.parent = transform;
				_salutes.Add(obj as GameObject);
			}
		}


		// localScale is assigned outright, not multiplied, so repeated wakes do not compound the
		// scale.
		myTransform.localScale = Main.IsIphoneVersion ? Const.DefaultIPhoneScale * Vector3.one : 1f * Vector3.one;
		if (Main.IsIphoneVersion)
			Const.ScaleChildren(1f, myTransform, myTransform);
	}

	public override void Hibernate_DontCallMeManually()
	{
        if (_textBox != null)
        {
            // Disabled rather than pooled, so the boxes created at init are reused on the next
            // wake.
            _textBox.Disable();
        }

        if (_titleBox != null)
        {
            _titleBox.Disable();
        }

		// The fireworks were created with Instantiate, so they are destroyed; Clear empties the
		// list for the next wake.
		foreach (GameObject salute in _salutes)
		{
			Destroy(salute);
		}
		_salutes.Clear();

		base.Hibernate_DontCallMeManually();
	}

	public override void Command(Hashtable args)
	{
	}
}
