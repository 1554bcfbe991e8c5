/*
 * Makes a toy's sprite hop while its Toy is following the player, and plays a landing sound at the
 * start of each hop. The sprite moves along an AnimationCurve in local space and returns to its
 * starting position when following ends.
 */
using UnityEngine;

public class ToyAnimAndSound : MonoBehaviour
{
    private Toy _toy;
    [SerializeField] private SpriteRenderer _sprite;
    
    [SerializeField] private AnimationCurve _jumpCurve;
    [SerializeField] private float _jumpHeight;
    [SerializeField] private float _jumpDuration;
    private float _jumpTimer;
    private bool _jumping;

    private Vector3 _startingPosition;

    [SerializeField] private AudioObject _jumpLandAudio;
    private AudioSource _source;
    void Awake()
    {
        _toy = GetComponent<Toy>();
        _source = GetComponent<AudioSource>();
        // The rest position is stored once, and each hop is measured up from it.
        _startingPosition = _sprite.gameObject.transform.localPosition;
    }

    void Update()
    {
        CheckToyState();

        UpdateJump();
    }

    void CheckToyState()
    {
        if (_toy.currentToyState == Toy.ToyState.FollowingPlayer)
        {
            if (_jumping == false)
            {
                // A sound and a new hop start only at the moment following begins. _jumping stays
                // true for as long as the toy keeps following.
                _jumping = true;
                _jumpTimer = 0f;
                _jumpLandAudio.Play(_source);
            }
        }
        else
        {
            _jumping = false;
        }
    }

    void UpdateJump()
    {
        // _jumpTimer is normalized to the range 0 to 1. For example, with _jumpDuration 0.5 and
        // 0.02 s frames, each step is 0.04, so one hop takes 25 frames.
        if(_jumpTimer < 1f)
        {
            Vector3 sp = _startingPosition;
            sp.y = _startingPosition.y + _jumpCurve.Evaluate(_jumpTimer) * _jumpHeight;
            _sprite.gameObject.transform.localPosition = sp;
            // Steps toward 1.1 so the timer passes 1, which ends the hop after _jumpDuration seconds.
            _jumpTimer = Mathf.MoveTowards(_jumpTimer, 1.1f, Time.deltaTime / _jumpDuration);
        } else
        {
            if (_jumping)
            {
                // While the toy is following, each finished hop restarts at once and plays the
                // sound again.
                _jumpTimer = 0f;
                _jumpLandAudio.Play(_source);
            } else
            {
                // Once following has stopped, the sprite snaps back to rest after the current hop.
                _sprite.gameObject.transform.localPosition = _startingPosition;
            }
        }
    }
}
