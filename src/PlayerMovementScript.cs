/*
 * Moves the player with a CharacterController from the horizontal and vertical input axes, and
 * sets health from the number of followers. The first instance to wake becomes the static player
 * that toys look up. Attacked applies an impulse to the attached Rigidbody away from an attacker.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovementScript : MonoBehaviour
{

    public float mSpeed = 15;
    public static PlayerMovementScript player;
    public CharacterController playerControls;
    public int health = 1;
    public float upwardForce = 4f;
    public float pushbackMin = 2f;
    public float pushbackMax = 8f;

    private List<GameObject> toys = new List<GameObject>();
    private Vector3 velocity;

    private Vector3 _direction;
    public Vector3 direction
    {
        get
        {
            return _direction;
        }
    }


    private Rigidbody _rb;
    private Vector3 _movementVector;
    public Vector3 movementVector { get => _movementVector; }
    void Awake(){
        playerControls = GetComponent<CharacterController>();
        _rb = GetComponent<Rigidbody>();
        
        // The first instance to run Awake is kept in the static field. A later one does not
        // replace it.
        if(player == null){
            player = this;
        }
    }


    void Update(){
        
        float x;
        float y;
        x = Input.GetAxis("Horizontal");
        y = Input.GetAxis("Vertical");
        // The input is normalized, so diagonal input moves no faster than straight input.
        _direction = new Vector3(x, 0f, y).normalized;
        // Vertical speed is taken from the Rigidbody and applied through the controller, so falls
        // and knock-back lift are driven by physics.
        velocity.y = _rb.velocity.y;
        playerControls.Move(velocity * Time.deltaTime);

        if (_direction.magnitude >= 0.1f)
        {
            // For example, with mSpeed 15 and a 0.02 s frame, the step is 15 × 0.02 = 0.3 units.
            _movementVector = _direction * mSpeed * Time.deltaTime;
            playerControls.Move(_movementVector);
        }
        // Health is rebuilt every frame from the followers list, so with no followers it is 1. Any
        // increment made elsewhere is overwritten on the next Update.
        health = toys.Count + 1;
    }

    public void Attacked(Vector3 attacker)
    {
        // Points from the attacker to the player, so the force pushes the player away.
        Vector3 pushback = (transform.position - attacker).normalized;
        pushback.y = 0f;
        // The flat direction is scaled by a random factor from pushbackMin to pushbackMax before
        // upwardForce is applied.
        pushback *= UnityEngine.Random.Range(pushbackMin, pushbackMax);
        // Vector3.up is added before the whole vector is scaled by upwardForce. For example, a
        // factor of 5 and upwardForce 4 give an impulse of 4 upward and 20 horizontally.
        playerControls.attachedRigidbody.AddForce((Vector3.up + pushback) * upwardForce, ForceMode.Impulse); 
    }

    private void AddToFollowers(GameObject toyToAdd) {
        toys.Add(toyToAdd);
    }
}
