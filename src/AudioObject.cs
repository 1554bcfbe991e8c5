/*
 * Describes one sound as a set of clips with volume and pitch ranges, and plays a random pick of
 * clip, volume and pitch on a given AudioSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName = "ScriptableObjects/AudioObject")]
public class AudioObject : ScriptableObject
{
    public List<AudioClip> clips;

    [Range (0f, 1f)] public float volumeMin = 1f;
    [Range (0f, 1f)] public float volumeMax = 1f;
    
    [Range(0.5f, 1.5f)] public float pitchMin = 1f;
    [Range(0.5f, 1.5f)] public float pitchMax = 1f;
    public bool loopAudio;
    public bool useRandomPitch;
    public AudioClip randomClip
    {
        get
        {
            // The int overload of Random.Range excludes the upper bound, so with 3 clips the index
            // is 0, 1 or 2. With an empty list, clips[0] throws.
            return clips[UnityEngine.Random.Range(0, clips.Count)];
        }
    }

    public float randomVolume
    {
        get
        {
            return UnityEngine.Random.Range(volumeMin, volumeMax);
        }
    }
    public void Play(AudioSource source)
    {
        float volume = randomVolume;
        // Pitch is only randomized when useRandomPitch is set; otherwise it is reset to 1 on the
        // source.
        float pitch = useRandomPitch ? UnityEngine.Random.Range(pitchMin, pitchMax) : 1f;
        source.pitch = pitch;
        source.PlayOneShot(randomClip, volume);
    }
}
