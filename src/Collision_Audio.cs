/*
 * Plays an AudioObject when this body collides with something on the chosen layers. An optional
 * start-up cooldown can keep it silent at first.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Collision_Audio : MonoBehaviour
{
    [SerializeField] private AudioObject _audioObject;
    [SerializeField] private LayerMask _layerMask;
    [SerializeField] private bool _useCooldown;
    [SerializeField] private float _cooldownDuration = 0.25f;
    private bool _cooldownCompleted;
    private float _timer;

    private AudioSource _source;

    void Awake()
    {
        _source = GetComponent<AudioSource>();

        // With the cooldown on, collisions stay silent for the first _cooldownDuration seconds
        // after Awake. Without it, sounds can play at once.
        if (_useCooldown)
        {
            _timer = _cooldownDuration;
        }
        else
        {
            _cooldownCompleted = true;
        }
    }

    void Update()
    {
        // Once the cooldown has ended it never restarts, so Update does nothing from then on.
        if (_cooldownCompleted){ return; }

        if(_timer > 0f)
        {
            // The timer moves toward -1 rather than 0 so that it crosses zero, and the check below
            // then ends the cooldown.
            _timer = Mathf.MoveTowards(_timer, -1f, Time.deltaTime);
        }

        if(_timer <= 0f)
        {
            _cooldownCompleted = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!_cooldownCompleted) { return; }

        // This tests the collider's layer bit against the mask. For example, layer 8 is bit 256,
        // so the sound plays only if the mask includes layer 8.
        if ((_layerMask & (1 << collision.collider.gameObject.layer)) != 0)
        {
            _audioObject.Play(_source);
        }
    }
}
