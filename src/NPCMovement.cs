/*
 * Moves a unit across the NavMesh toward a target, enabling the NavMeshAgent and disabling the
 * NavMeshObstacle on start, and the reverse on stop or death. Init must run before any other call
 * because it caches the components and creates the reusable Path. FixedUpdateMe does nothing until
 * StartMovement has been given a non-null target.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPCMovement : MonoBehaviour {
    [Header ("Movement Attributes")]
    public float MoveSpeed = 100f;
    public float RotateSpeed = 360f;
    public bool CanDebug;
    private float time = 2f;
    private bool canRotate, moveUp, moveDown;
    private NavMeshAgent nav;
    private NavMeshObstacle obstacle;
    private Transform target;
    public Rigidbody rb;
    private NPCBehaviour behaviour;
    private bool CanMove;
    NavMeshPath Path;

    public void Init () {
        nav = GetComponent<NavMeshAgent> ();
        behaviour = GetComponent<NPCBehaviour> ();
        obstacle = GetComponent<NavMeshObstacle> ();
        rb = GetComponent<Rigidbody> ();
        obstacle.enabled = false;
        Path = new NavMeshPath ();
    }

    /// <summary>
    /// A null Target is ignored, so the previous target and movement flags stay as they were.
    /// </summary>
    public void StartMovement (Transform Target, bool rotation, bool Up, bool Down) {
        if (Target != null) {
            target = Target;
            canRotate = rotation;
            moveUp = Up;
            moveDown = Down;
            CanMove = true;
            obstacle.enabled = false;
            nav.enabled = true;
        }
    }

    public void FixedUpdateMe () {
        if (CanMove && target != null) {
            nav.speed = MoveSpeed;

            // While the agent's current path is complete and the unit is more than one unit from
            // its target, a fresh path is computed into the reused Path; otherwise SetDestination
            // lets the agent route on its own.
            if ((nav.path.status == NavMeshPathStatus.PathComplete || nav.path.status == NavMeshPathStatus.PathComplete) && behaviour.distanceToTarget > 1f) {
                if (nav.CalculatePath (target.position, Path)) {
                    nav.SetPath (Path);
                }
            }

            else {
                nav.SetDestination (target.position);
            }

            if (CanDebug) {
                print (nav.path.status + "  " + GetInstanceID ());
            }
        }
    }

    public void StopMovement () {
        CanMove = false;
        obstacle.enabled = true;
        nav.enabled = false;
    }

    public void MoverDead () {
        obstacle.enabled = true;
        nav.enabled = false;
    }
}
