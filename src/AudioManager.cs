/*
 * Plays the game's music and sound effects and survives scene loads as a single shared instance.
 * Four music sources are set by volume alone: each PlayMusic method puts one at full volume and
 * the other three at zero. Every frame, Update picks the track from the scene name and, in
 * "MainMockupScene", from catScript.Instance.currentCatState. PlayAudio is the entry point for
 * AudioObject sounds. Looping sounds restart _audioSourceLoop, and one-shots go through
 * _audioSourceUI.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Holds at most one looping AudioObject at a time. PlayAudio replaces its clip, and any
    /// PlayMusic call that changes the track stops it.
    /// </summary>
    [SerializeField] private AudioSource _audioSourceLoop;
    /// <summary>
    /// The code here never calls Play on the four music sources; it only sets their volume to 0 or
    /// 1.
    /// </summary>
    [SerializeField] private AudioSource _audioSourceTitle;
    [SerializeField] private AudioSource _audioSourcePatrol;
    [SerializeField] private AudioSource _audioSourceAlert;
    [SerializeField] private AudioSource _audioSourceChase;
    /// <summary>
    /// Plays every non-looping AudioObject with PlayOneShot. The pitch set for one sound stays on
    /// the source until the next call changes it.
    /// </summary>
    [SerializeField] private AudioSource _audioSourceUI;


    [SerializeField] private AudioObject _testAudio;
    [SerializeField] private AudioObject _testAudio2;

    [Space(20)]
    [SerializeField] private AudioObject _UIConfirm;

    private static AudioManager _instance;
    public static AudioManager Instance { get => _instance; }

    

    void Awake()
    {
        // The first instance is kept. A later one destroys its own GameObject and returns before
        // DontDestroyOnLoad, so only the first is carried across scenes.
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        } else
        {
            _instance = this;
        }

        DontDestroyOnLoad(_instance);
    }

    void Start()
    {
        PlayMusicTitle();
    }

    void Update()
    {
       
        // If the cat is in none of the three listed states, no track change is made this frame.
        if (SceneManager.GetActiveScene().name == "MainMockupScene")
        {

            if (catScript.Instance.currentCatState == catScript.CatState.Patrol)
            {
                PlayMusicPatrol();
            } 
            
            else if(catScript.Instance.currentCatState == catScript.CatState.ChasingToy)
            {
                PlayMusicAlert();
            }

            else if (catScript.Instance.currentCatState == catScript.CatState.ChasingPlayer)
            {
                PlayMusicChase();
            }

        } else
        {
            PlayMusicTitle();
        }

    }

    public void PlayAudio(AudioObject audio)
    {
        // A looping sound plays one random clip at volumeMax, with no random volume or pitch.
        if (audio.loopAudio)
        {
            _audioSourceLoop.Stop();
            _audioSourceLoop.clip = audio.randomClip;
            _audioSourceLoop.loop = true;
            _audioSourceLoop.volume = audio.volumeMax;
            _audioSourceLoop.Play();
        }
        else
        {
            // Random.Range on floats includes both ends. For example, volumeMin 0.6 and volumeMax
            // 1 give a volume from 0.6 to 1. Pitch stays 1 unless useRandomPitch is set, and the
            // first clip in the list is always used.
            float volume = UnityEngine.Random.Range(audio.volumeMin, audio.volumeMax);

            float pitch = audio.useRandomPitch ? UnityEngine.Random.Range(audio.pitchMin, audio.pitchMax) : 1f;
            _audioSourceUI.pitch = pitch;
            _audioSourceUI.PlayOneShot(audio.clips[0], volume);
        }
    }

    [ContextMenu("Test Audio")]
    public void TestAudio() { PlayAudio(_testAudio); }
    [ContextMenu("Test Audio 2")]
    public void TestAudio2() { PlayAudio(_testAudio2); }

    public void PlayConfirmSound()
    {
        PlayAudio(_UIConfirm);
    }

    /// <summary>
    /// The four music tracks keep playing and switching only swaps their volumes, so they stay in
    /// sync. Only a change of track stops the loop source, so setting the same track each frame
    /// leaves a loop playing.
    /// </summary>
    public void PlayMusicPatrol()
    {
        // Only a real change of track stops the loop, because Patrol is below full volume only if
        // another track was playing.
        if (_audioSourcePatrol.volume < 1.0f) { _audioSourceLoop.Stop(); }
        _audioSourceTitle.volume = 0.0f;
        _audioSourcePatrol.volume = 1.0f;
        _audioSourceAlert.volume = 0.0f;
        _audioSourceChase.volume = 0.0f;

    }
    public void PlayMusicAlert()
    {
        if (_audioSourceAlert.volume < 1.0f) { _audioSourceLoop.Stop(); }
        _audioSourceTitle.volume = 0.0f;
        _audioSourcePatrol.volume = 0.0f;
        _audioSourceAlert.volume = 1.0f;
        _audioSourceChase.volume = 0.0f;
    }
    public void PlayMusicChase()
    {
        if (_audioSourceChase.volume < 1.0f) { _audioSourceLoop.Stop(); }
        _audioSourceTitle.volume = 0.0f;
        _audioSourcePatrol.volume = 0.0f;
        _audioSourceAlert.volume = 0.0f;
        _audioSourceChase.volume = 1.0f;
    }
    public void PlayMusicTitle()
    {
        if (_audioSourceTitle.volume < 1.0f) { _audioSourceLoop.Stop(); }
        _audioSourceTitle.volume = 1.0f;
        _audioSourcePatrol.volume = 0.0f;
        _audioSourceAlert.volume = 0.0f;
        _audioSourceChase.volume = 0.0f;
    }

}
