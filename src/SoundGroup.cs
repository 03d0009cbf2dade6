/*
 * Pools AudioSource clones of prefabs per SoundTrack, taking the track from each prefab's name,
 * and plays or stops them in one of three modes. Initialize must run first, because Play, Stop,
 * StopAll and SetVolume read the dictionaries it creates. In singleSoundAvailable mode a track can
 * preempt a playing track with a lower value; stacked mode treats each track's sources as a stack
 * with a counter; the default mode uses the first idle source. PlayWithDelay runs a coroutine on
 * SoundManager.instance that later calls the virtual Play.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[System.Serializable]
public class SoundGroup
{
    /// <summary>
    /// Number of sources cloned per track, which is also the stack capacity in stacked mode.
    /// </summary>
    public int limit;
    public bool stacked = false;
    public bool loop = false;
    public bool singleSoundAvailable = false;

    public GameObject[] soundPrefabs;

    Dictionary<SoundTrack, AudioSource[]> soundList;
    Dictionary<SoundTrack, int> lengthList;
    private float _volume = 0.5f;


    public void Initialize()
    {
        soundList = new Dictionary<SoundTrack, AudioSource[]>();
        lengthList = new Dictionary<SoundTrack, int>();

        for (int i = 0; i < soundPrefabs.Length; i++)
            try
            {
                if (soundPrefabs[i] != null && soundPrefabs[i].audio != null)
                {
                    // Enum.Parse throws for a name that is not a SoundTrack member; the catch logs
                    // it and continues with the next prefab.
                    SoundTrack soundTrack = (SoundTrack)System.Enum.Parse(typeof(SoundTrack), soundPrefabs[i].name);

                    if (!soundList.ContainsKey(soundTrack))
                    {
                        lengthList.Add(soundTrack, 0);
                        soundList.Add(soundTrack, new AudioSource[limit]);
                        for (int j = 0; j < limit; j++)
                        {
                            var newSound = UnityEngine.Object.Instantiate(soundPrefabs[i]) as GameObject;
                            // Clones sit under the SoundManager object and start out stopped, with
                            // the current volume.
                            newSound.transform.parent = SoundManager.instance.transform;
                            soundList[soundTrack][j] = newSound.audio;
                            soundList[soundTrack][j].loop = loop;
                            soundList[soundTrack][j].Stop();
                            soundList[soundTrack][j].volume = _volume;
                        }
                    }
                }

            }
            catch (System.Exception)
            {
                UnityEngine.Debug.LogError("Unable to recognize sound prefab " + soundPrefabs[i].name);
            }
    }

    public virtual void PlayWithDelay(SoundTrack soundTrack, float delay)
    {
        SoundManager.instance.StartCoroutine(PlaySoundWithDelay(soundTrack, delay));
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, and the call after it goes through the virtual Play, so
    /// overrides still apply.
    /// </summary>
    IEnumerator PlaySoundWithDelay(SoundTrack soundTrack, float delay)
    {
        yield return new WaitForSeconds(delay);
        Play(soundTrack);
    }

    public virtual void Play(SoundTrack track)
    {
        if (Const.DebugDisableSound)
            return;

        if (!soundList.ContainsKey(track))
            return;

        if (singleSoundAvailable)
        {
            AudioSource playing = null;
            SoundTrack keyPlaying = SoundTrack.LENGTH;
            foreach (var entry in soundList)
            {
                playing = entry.Value.FirstOrDefault(x => x.isPlaying);
                if (playing != null)
                {
                    keyPlaying = entry.Key;
                    break;
                }
            }
            if (playing != null)
            {
                // Preemption follows enum order: a requested track with a higher value stops the
                // first playing source found and starts its own first source, while an equal or
                // lower value is dropped. The LENGTH placeholder above is never compared.
                if (keyPlaying < track)
                {
                    playing.Stop();
                    var soundToPlay = soundList[track].FirstOrDefault();
                    if (soundToPlay != null)
                        soundToPlay.Play();
                }
            }
            else
            {
                var soundToPlay = soundList[track].FirstOrDefault();
                if (soundToPlay != null)
                    soundToPlay.Play();
            }
        }
        else if (stacked)
        {
            // The counter grows past limit too. Example with limit 2: three Play calls start
            // sources 0 and 1 and leave the count at 3; the first Stop lowers it to 2 and stops
            // nothing, and the next lowers it to 1 and stops source 1.
            if (lengthList[track] < limit)
                soundList[track][lengthList[track]].Play();
            lengthList[track]++;
        }
        else
        {
            // When all limit sources are busy, the request is dropped.
            for (int i = 0; i < limit; i++)
            {
                if (soundList[track].Length > i && !soundList[track][i].isPlaying)
                {
                    soundList[track][i].Play();
                    break;
                }
            }
        }
    }

    public virtual void Stop(SoundTrack track)
    {
        if (!soundList.ContainsKey(track))
            return;

        // Pops the counter, never below zero, then stops the source at the new top of the stack.
        if (stacked)
        {
            if (lengthList[track] > 0)
                lengthList[track]--;
            if (lengthList[track] < limit)
                soundList[track][lengthList[track]].Stop();
        }
        else
        {
            // Stops only the lowest-indexed playing source.
            for (int i = 0; i < limit; i++)
            {
                if (soundList[track][i].isPlaying)
                {
                    soundList[track][i].Stop();
                    break;
                }
            }
        }
    }

    public virtual void StopAll()
    {
        foreach (var pair in soundList)
        {
            for (int i = 0; i < pair.Value.Length; i++)
                soundList[pair.Key][i].Stop();
            lengthList[pair.Key] = 0;
        }
    }

    public virtual void SetVolume(float theVolume)
    {
        // Out-of-range values are ignored; an accepted value is also applied by any later
        // Initialize.
        if (theVolume < 0 || theVolume > 1)
            return;

        _volume = theVolume;

        foreach (var pair in soundList)
        {
            for (int i = 0; i < limit; i++)
                soundList[pair.Key][i].volume = _volume;
        }
    }

    public float GetVolume()
    {
        return _volume;
    }
}
