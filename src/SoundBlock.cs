/*
 * Builds a volume control for sound effects or music. Init takes the buttons, a background window,
 * labels and a row of lamps from the pool. Wake-up places each piece at a fixed offset and presses
 * the lamp for the current volume, and hibernate disables the pieces. Init must run first, because
 * wake-up uses most containers without null checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Linq;

public class SoundBlock : ContainerComponent
{
    /// <summary>
    /// String IDs given to the name label for FX and Music blocks.
    /// </summary>
    private const int SfxStringId = 28;
    private const int MusicStringId = 29;
    /// <summary>
    /// Sound lamps not counting the mute lamp, so the list holds 11.
    /// </summary>
    private const int LampSoundCount = 10;
    /// <summary>
    /// Horizontal spacing between neighbouring lamps, in local units.
    /// </summary>
    private const float ButtonLampAmplitude = 30;

    public SoundType BlockType;
    public bool ShowPercentage;
    public GameObject ButtonMute;
    public GameObject ButtonReduce;
    public GameObject ButtonIncrese;
    public GameObject ButtonLampMute;
    public GameObject ButtonLampSound;
    public GameObject TextBoxSoundBlockName;
    public GameObject TextBoxCurrentSoundValue;
    public GameObject BackgroundSoundWindow;

    private Container _buttonMute;
    private Container _buttonReduce;
    private Container _buttonIncrease;
    private Container _backgroundSoundWindow;
    private Container _textBoxSoundBlockName;
    private Container _textBoxCurrentSoundValue;
    private List<Container> _buttonLampSoundList;

    private readonly Vector2 _backgroundSoundWindowSize = new Vector2(361, 61);
    private readonly Vector2 _buttonIncreasePosition = new Vector2(233, 0);
    private readonly Vector2 _buttonReducePosition = new Vector2(-224, 0);
    private readonly Vector2 _buttonMutePosition = new Vector2(-305, 0);
    private readonly Vector2 _textBoxSoundBlockNamePosition = new Vector2(0, 51);
    private readonly Vector2 _textBoxCurrentSoundValuePosition = new Vector2(0, -65);
    private readonly Vector2 _buttonLampMutePosition = new Vector2(-150, 0);

    public override void Init_DontCallMeManually()
    {
        if (ButtonMute != null)
        {
            _buttonMute = ObjectPool.Get(ButtonMute);
        }

        if (ButtonReduce != null)
        {
            _buttonReduce = ObjectPool.Get(ButtonReduce);
        }

        if (ButtonIncrese != null)
        {
            _buttonIncrease = ObjectPool.Get(ButtonIncrese);
        }

        if (BackgroundSoundWindow != null)
        {
            // The prefab's layer is set to l22 around the pool call and is then left at l21.
            var imgBlock = BackgroundSoundWindow.GetComponent<ImageBlock>();
            imgBlock.ImageLayer = SpriteLayer.l22_MenuBackgrounds;
            _backgroundSoundWindow = ObjectPool.Get(BackgroundSoundWindow);

            // The window is sized to 361 by 61, whatever the prefab's size.
            _backgroundSoundWindow.Image.SetImageSize(_backgroundSoundWindowSize);
            imgBlock.ImageLayer = SpriteLayer.l21_MenuBackgrounds;
        }

        if (ButtonLampSound != null && ButtonLampMute != null)
        {
            _buttonLampSoundList = new List<Container>();
            // Slot 0 is the mute lamp; slots 1 to 10 are sound lamps.
            _buttonLampSoundList.Add(ObjectPool.Get(ButtonLampMute));
            for (int i = 0; i < LampSoundCount; i++)
            {
                // The index is written on the shared prefab just before each Get, giving 1 through
                // 10 in order.
                ButtonLampSound.transform.GetComponent<ButtonLampSound>().Index = i + 1;
                _buttonLampSoundList.Add(ObjectPool.Get(ButtonLampSound));
            }
        }

        if (TextBoxSoundBlockName != null)
        {
            var textBox = TextBoxSoundBlockName.transform.GetComponent<TextBox>();
            // Block types other than FX and Music keep the prefab's own StringID.
            if (BlockType == SoundType.FX)
            {
                textBox.StringID = SfxStringId;
            }

            if (BlockType == SoundType.Music)
            {
                textBox.StringID = MusicStringId;
            }
            _textBoxSoundBlockName = ObjectPool.Get(TextBoxSoundBlockName);
        }

        // The value label exists only when ShowPercentage is set, which is why wake-up and
        // hibernate check it for null.
        if (TextBoxCurrentSoundValue != null && ShowPercentage)
        {
            _textBoxCurrentSoundValue = ObjectPool.Get(TextBoxCurrentSoundValue);
        }
    }

    public override void WakeUp_DontCallMeManually()
    {
        _buttonMute.WakeUp(myTransform, _buttonMutePosition);
        _buttonReduce.WakeUp(myTransform, _buttonReducePosition);
        _buttonIncrease.WakeUp(myTransform, _buttonIncreasePosition);
        _backgroundSoundWindow.WakeUp(myTransform);
        _textBoxSoundBlockName.WakeUp(myTransform, _textBoxSoundBlockNamePosition);
        if (_textBoxCurrentSoundValue != null)
        {
            _textBoxCurrentSoundValue.WakeUp(myTransform, _textBoxCurrentSoundValuePosition);
        }
      
        for (int i = 0; i < _buttonLampSoundList.Count; i++)
        {
            // Lamp i sits at x = -150 + 30 × i, so the mute lamp is at -150 and lamp 10 at 150.
            _buttonLampSoundList[i].WakeUp(myTransform, 
                new Vector3(_buttonLampMutePosition.x + ButtonLampAmplitude * i, _buttonLampMutePosition.y, 0));
        }

        SetSoundValue();
    }

    /// <summary>
    /// Pieces are disabled, not returned to the pool, so the same containers are reused at the next
    /// wake-up.
    /// </summary>
    public override void Hibernate_DontCallMeManually()
    {
        if (_buttonMute != null)
            _buttonMute.Disable();

        if (_buttonReduce != null)
            _buttonReduce.Disable();

        if (_buttonIncrease != null)
            _buttonIncrease.Disable();

        if (_backgroundSoundWindow != null)
            _backgroundSoundWindow.Disable();

        if (_buttonLampSoundList != null)
            _buttonLampSoundList.ForEach(x => x.Disable());

        if (_textBoxSoundBlockName != null)
            _textBoxSoundBlockName.Disable();

        if (_textBoxCurrentSoundValue != null)
            _textBoxCurrentSoundValue.Disable();
    }


    private void SetSoundValue()
    {
        int index;

        // Any block type other than FX reads the background volume.
        if (BlockType == SoundType.FX)
        {
            // The volume is multiplied by 11 lamps and truncated: 0.5 gives 5, and 0 gives the
            // mute lamp at slot 0.
            index = (int) (SoundManager.instance.fx.GetVolume()*_buttonLampSoundList.Count);
        }
        else
        {
            index = (int)(SoundManager.instance.background.GetVolume() * _buttonLampSoundList.Count);
        }

        // A volume of 1 gives 11, which is clamped to the last lamp at slot 10.
        index = Mathf.Min(index, _buttonLampSoundList.Count - 1);

        _buttonLampSoundList[index].myTransform.GetComponent<ButtonLampSound>().Press();
    }
}
