/*
 * Drives the player sprite from movement input. It switches between walk and idle states each
 * frame, and mirrors the sprite to match the last horizontal direction pressed.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    [SerializeField] private PlayerMovementScript _movement;
    [SerializeField] private Animator _anim;
    [SerializeField] private SpriteRenderer _sprite;

    private bool facingRight;

    void Awake()
    {
        facingRight = true;
    }

    void Update()
    {
        CheckPlayerMovement();

        CheckPlayerDirection();
    }

    private void CheckPlayerMovement()
    {
        // This uses the same 0.1 threshold as the movement script, so the walk state plays exactly
        // when the player is being moved.
        if (_movement.direction.magnitude >= 0.1f)
        {
            _anim.Play("Player_Walk");
        }
        else
        {
            _anim.Play("Player_Idle");
        }
    }

    private void CheckPlayerDirection()
    {
        // When the axis is exactly 0, facingRight keeps its last value, so the sprite keeps facing
        // the way it last moved.
        float dir = Input.GetAxis("Horizontal");

        if (dir > 0f) { facingRight = true; }
        else if (dir < 0f) { facingRight = false; }

        SetSpriteDirection(facingRight);
    }
    private void SetSpriteDirection(bool facingRight)
    {
        if (facingRight)
        {
            _sprite.flipX = false;
        }
        else
        {
            _sprite.flipX = true;
        }
    }


    public void SetSpriteState(bool enabled)
    {
        // This hides or shows the whole sprite GameObject, not just the renderer; locateWarp uses
        // it during a teleport.
        _sprite.gameObject.SetActive(enabled);
    }
}
