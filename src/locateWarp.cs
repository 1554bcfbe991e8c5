/*
 * Teleports the player to nextSpot when the player enters this trigger. The move runs as a
 * coroutine: it hides the sprite, slides the player along a curve over _teleportDuration seconds,
 * then shows the sprite again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class locateWarp : MonoBehaviour
{
    public Transform nextSpot;
    public GameObject player;
    private CharacterController _cc;

    [SerializeField] private float _teleportDuration;
    [SerializeField] private AnimationCurve _teleportCurve;
    private float _timer;

    public void Awake()
    {
        // If no player is assigned, it is found by the "Player" tag. The CharacterController is
        // read from that object.
        if(player == null) { player = GameObject.FindWithTag("Player"); }
        _cc = player.GetComponent<CharacterController>();
    }

    void OnTriggerEnter(Collider other) {
        
        if (other.CompareTag("Player")) {
            StartCoroutine("teleportRoutine");
        }
    }

    IEnumerator teleportRoutine()
    {
        _timer = 0f;
        Vector3 startPosition = player.transform.position;
        // The controller is disabled so the transform can be set directly without the
        // CharacterController interfering.
        _cc.enabled = false; player.GetComponent<PlayerAnimation>().SetSpriteState(false);
        while (_timer < 1f)
        {
            // The curve maps elapsed progress to the blend between start and target. For example,
            // a value of 0.5 puts the player halfway there.
            player.transform.position = Vector3.Lerp(startPosition, nextSpot.position, _teleportCurve.Evaluate(_timer));

            // For example, with _teleportDuration 2 and 0.02 s frames, each step is 0.01, so the
            // slide takes 100 frames.
            _timer = Mathf.MoveTowards(_timer, 1f, Time.deltaTime / _teleportDuration);
            yield return null;
        }

        // The last loop step stops at a timer value below 1, so the position is set exactly to the
        // target here.
        player.transform.position = nextSpot.position;
        player.GetComponent<PlayerAnimation>().SetSpriteState(true);
        _cc.enabled = true;

        yield return null;
    }
}
