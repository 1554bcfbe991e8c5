/*
 * Runs a toy's state machine. The toy starts Idling, moves to FollowingPlayer when a Player-tagged
 * collider comes within checkRadius, and moves to InSafeZone when a SafeZone trigger comes within
 * the same radius. While following, a NavMeshAgent steers it toward the player each frame. Each
 * toy registers in Toys for as long as it exists, which GameManager uses for the win check.
 */
using UnityEngine;
using UnityEngine.AI;

public class Toy : MonoBehaviour
{
    [SerializeField] private float checkRadius = 20f;
    [SerializeField] private Rigidbody rb;
    [SerializeField] private GameObject player;
    [SerializeField] private LayerMask _playerLayer;
    [SerializeField] private LayerMask _triggerLayer;

    private bool inSafeZone;
    public enum ToyState
    {
        Idling,
        FollowingPlayer,
        InSafeZone
    }

    private ToyState _currentToyState;
    public ToyState GetToyState { get => _currentToyState; }
    public ToyState currentToyState { get => _currentToyState; }

    NavMeshAgent agent;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        // Rotation is turned off on the agent, so NavMesh movement does not turn the toy.
        agent.updateRotation = false;
    }

    public void Start()
    {
        Toys.RegisterToy(this);
        _currentToyState = ToyState.Idling;
        // This needs PlayerMovementScript.player to be set already. That works when the player's
        // Awake has run before this Start.
        player = PlayerMovementScript.player.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if(_currentToyState == ToyState.Idling)
        {
            CheckForPlayer();
        }

        // This is a separate if, not an else, so a toy that starts following this frame gets its
        // first destination in the same Update.
        if(_currentToyState == ToyState.FollowingPlayer)
        {
            agent.SetDestination(player.transform.position);
            CheckForSafeZone();
        }
    }

    private void ChangeToyState(ToyState newState)
    {
        _currentToyState = newState;
    }

    private void CheckForPlayer()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, checkRadius, _playerLayer);
        foreach (Collider co in colliders)
        {
            if (co.gameObject.CompareTag("Player"))
            {
                ChangeToyState(ToyState.FollowingPlayer);
                // Health is raised once for each Player-tagged collider found, and the state stays
                // FollowingPlayer afterwards.
                player.GetComponent<PlayerMovementScript>().health++;
            }
        }
    }

    private void CheckForSafeZone()
    {
        // QueryTriggerInteraction.Collide is needed here so that trigger colliders, which mark
        // safe zones, are returned by the overlap.
        Collider[] colliders = Physics.OverlapSphere(transform.position, checkRadius, _triggerLayer, QueryTriggerInteraction.Collide);
        foreach(Collider co in colliders)
        {
            if (co.GetComponent<SafeZone>())
            {
                ChangeToyState(ToyState.InSafeZone);
                // After this change of state, Update stops calling SetDestination, so the agent
                // keeps heading to the zone's position.
                agent.SetDestination(co.gameObject.transform.position);
                player.GetComponent<PlayerMovementScript>().health++;
            }
        }
    }

    private void OnDestroy()
    {
        Toys.DeregisterToy(this);
    }
}
