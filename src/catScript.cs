using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The cat: patrols its points in turn, chases a following toy or the player in sight, and knocks the
/// player back in reach with a cooldown between attacks. AudioManager reads its state for the music.
/// </summary>
public class catScript : MonoBehaviour
{
    [SerializeField] private Transform[] _patrolPoints;
    [SerializeField] private float _sightRadius = 8f;
    [SerializeField] private float _attackRadius = 1.5f;
    [SerializeField] private LayerMask _playerLayer;
    [SerializeField] private float _attackCooldown = 2f;
    private int _patrolIndex;
    private float _attackTimer;

    private static catScript _instance;
    public static catScript Instance { get => _instance; }

    public enum CatState
    {
        Patrol,
        ChasingToy,
        ChasingPlayer
    }

    public CatState currentCatState;

    NavMeshAgent agent;

    void Awake()
    {
        _instance = this;
        agent = GetComponent<NavMeshAgent>();
    }

    void Update()
    {
        if (_attackTimer > 0f)
        {
            _attackTimer = Mathf.MoveTowards(_attackTimer, -1f, Time.deltaTime);
        }

        // The player comes first, then a following toy; with neither in sight the cat patrols.
        Transform player = FindPlayer();
        Toy toy = FindToy();
        if (player != null)
        {
            currentCatState = CatState.ChasingPlayer;
            agent.SetDestination(player.position);
            CheckForAttack(player.position);
        }
        else if (toy != null)
        {
            currentCatState = CatState.ChasingToy;
            agent.SetDestination(toy.transform.position);
        }
        else
        {
            currentCatState = CatState.Patrol;
            Patrol();
        }
    }

    private Transform FindPlayer()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, _sightRadius, _playerLayer);
        foreach (Collider co in colliders)
        {
            if (co.gameObject.CompareTag("Player"))
            {
                return co.transform;
            }
        }
        return null;
    }

    private Toy FindToy()
    {
        foreach (Toy toy in Toys.toysInWorld)
        {
            if (toy.currentToyState == Toy.ToyState.FollowingPlayer && Vector3.Distance(transform.position, toy.transform.position) <= _sightRadius)
            {
                return toy;
            }
        }
        return null;
    }

    private void Patrol()
    {
        // At its point the cat turns to the next one, back to the first after the last.
        if (Vector3.Distance(transform.position, _patrolPoints[_patrolIndex].position) < 0.5f)
        {
            _patrolIndex = (_patrolIndex + 1) % _patrolPoints.Length;
        }
        agent.SetDestination(_patrolPoints[_patrolIndex].position);
    }

    private void CheckForAttack(Vector3 playerPosition)
    {
        // The cooldown runs down as catAudio's meow timer does.
        if (_attackTimer <= 0f && Vector3.Distance(transform.position, playerPosition) <= _attackRadius)
        {
            PlayerMovementScript.player.Attacked(transform.position);
            _attackTimer = _attackCooldown;
        }
    }
}
