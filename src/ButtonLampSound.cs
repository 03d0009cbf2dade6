using UnityEngine;

/// <summary>
/// One lamp of a SoundBlock's row: lamp 0 mutes, lamp i sets the block's channel to i tenths. The
/// lamp of the current volume is the one pressed down.
/// </summary>
public class ButtonLampSound : ButtonLampSkill
{
    /// <summary>
    /// The lamp sets the volume of the SoundBlock it is woken under and becomes the only lamp down.
    /// </summary>
    protected override void Action()
    {
        SoundBlock block = myTransform.parent.GetComponent<SoundBlock>();
        float volume = Index / 10f;
        if (block.BlockType == SoundType.FX)
        {
            SoundManager.instance.fx.SetVolume(volume);
            SoundManager.instance.stackedFx.SetVolume(volume);
            SoundManager.instance.speech.SetVolume(volume);
        }
        else
        {
            SoundManager.instance.background.SetVolume(volume);
        }

        foreach (ButtonLampSound lamp in block.GetComponentsInChildren<ButtonLampSound>())
        {
            if (lamp != this && lamp.State == ButtonState.Down) lamp.Press();
        }
        if (State != ButtonState.Down) Press();
    }
}
