/*
 * Lets a sound group play only while the global string language matches its stored language.
 */
using UnityEngine;
using System;

[System.Serializable]
public class LocalizedSoundGroup : SoundGroup
{
    Lang _currentLanguage;

    public override void Play(SoundTrack track)
    {
        if (Strings.Language == _currentLanguage)
            base.Play(track);
    }

    public void SetLanguage(Lang language)
    {
    }
}
