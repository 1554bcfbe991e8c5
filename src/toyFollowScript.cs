/*
 * Lets the player pick up or drop a toy by pressing followKey while inside its trigger. The toy
 * starts following only once the player leaves the trigger while holding it.
 */
using UnityEngine;

public class toyFollowScript : MonoBehaviour
{

    [SerializeField]private KeyCode followKey = KeyCode.Space;

    public float speed = 15;

    private Transform player;
    [SerializeField] private bool following;

    private bool pickedUp;

    private Rigidbody rb;

    void Awake() {
        following = false;
        rb = GetComponent<Rigidbody> ();
        // The player is found by the GameObject name "Player", not by tag.
        player = GameObject.Find("Player").transform;
    }

    // Update is called once per frame
    void Update() {
        if (following) {
            // MoveTowards caps each step at speed × deltaTime. For example, with speed 15 and 0.02
            // s frames, the toy moves at most 0.3 units toward the player.
            Vector3 moveToMe = Vector3.MoveTowards(this.transform.position, player.position, speed * Time.deltaTime);
            rb.MovePosition(moveToMe);
        }
    }

    void OnTriggerStay(Collider other) {
        if (other.CompareTag("Player")){
            // Each key press toggles pickedUp. Both branches set following to false, so the toy
            // stays still while the player is inside the trigger.
            if (Input.GetKeyDown(followKey) && !pickedUp){
                pickedUp = true;
                following = false;
            }
            else if (Input.GetKeyDown(followKey) && pickedUp) {
                pickedUp = false;
                following = false;
            }        
        }
    }

    void OnTriggerExit(Collider other) {
       if (other.CompareTag("Player")){
            // Whether the toy follows is decided when the player leaves: a held toy follows, and a
            // dropped one stays put.
            if (pickedUp) {
                following = true;
            }
            else if(!pickedUp) {
                following = false;
            }
        }
    }
}
