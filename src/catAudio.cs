/*
 * Plays an idle meow on this object's AudioSource at a repeating interval, with some random
 * variation in the gap.
 */
using UnityEngine;

public class catAudio : MonoBehaviour
{
    [Header("Meows")]
    [SerializeField] private AudioObject _idleMeow;
    [SerializeField] private float _idleMeowCooldown;
    float _meowTimer;

    private AudioSource _source;

    void Awake()
    {
        _source = GetComponent<AudioSource>();
        // The first meow comes after exactly _idleMeowCooldown seconds; random variation is only
        // added afterwards.
        _meowTimer = _idleMeowCooldown;
    }

    void Update()
    {
        if (_meowTimer > 0f)
        {
            // The timer moves toward -1 so that it passes zero and the check below fires.
            _meowTimer = Mathf.MoveTowards(_meowTimer, -1f, Time.deltaTime);
        }

        if (_meowTimer <= 0f)
        {
            _idleMeow.Play(_source);
            ResetMeowTimer();
        }
    }

    void ResetMeowTimer()
    {
        // For example, a cooldown of 5 gives a next gap from 4 to 6 seconds. A cooldown below 1
        // can make the gap zero or negative, and then the meow plays on the next frame.
        _meowTimer = _idleMeowCooldown + UnityEngine.Random.Range(-1f, 1f);
    }
}
