/*
 * Runs a unit's finite state machine. On Start it caches NPCBehaviour, puts the unit on its team's
 * physics layer and initialises the behaviour; nothing else happens until StartBattle picks an
 * opening state from the unit's type and starts dispatch. From then on Update calls, every frame,
 * the FSM method for that type, which runs one NPCBehaviour action for the current State.
 * ChangeNPCState moves between states, PauseResumeStateMachine toggles dispatch, and the two death
 * methods stop dispatch and tear down the unit's components, some after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPCStateManager : MonoBehaviour {
    [Header ("States")]
    public NPCStates State;
    /// <summary>
    /// Set false by either death method.
    /// </summary>
    public bool IsAlive = true;

    public float UpdateDelay;

    private WaitForSeconds NPCUpdateDelay;

    private NPCBehaviour NPC_Main;

    /// <summary>
    /// Gates Update: false until StartNPC matches the unit's type, and false again after a death or
    /// a pause.
    /// </summary>
    private bool isStarted;

    // Start is called before the first frame update
    void Start () {
        InitializeNPC ();
    }

    /// <summary>
    /// NPC_Main must be cached first because both NPCAttributes and InitializeNPCBehaviour go
    /// through it.
    /// </summary>
    private void InitializeNPC () {
        NPC_Main = GetComponent<NPCBehaviour> ();
        NPCUpdateDelay = new WaitForSeconds (UpdateDelay);

        NPCAttributes ();
        NPC_Main.InitializeNPCBehaviour ();
    }

    /// <summary>
    /// The layer is fixed once here: player-side units get layer 10 and all others 11.
    /// </summary>
    private void NPCAttributes () {
        if (NPCManager.Instance.IsPlayerNPC (NPC_Main.Team)) {
            gameObject.layer = 10;
        }

        else {
            gameObject.layer = 11;
        }
    }

    /// <summary>
    /// Entry point for combat; from Start alone isStarted stays false, so Update dispatches nothing
    /// until this runs.
    /// </summary>
    public void StartBattle () {
        StartNPC ();
        if (NPC_Main.boxCol != null) {
            NPC_Main.boxCol.enabled = false;
        }
    }

    /// <summary>
    /// Each block tests a different type, so at most one matches; any type without a block here
    /// leaves isStarted false and the unit inert.
    /// </summary>
    private void StartNPC () {
        #region Melee
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Melee) {
            State = NPCStates.Idle;
            // Only giants differ by era: their animator speed becomes GiantAnimationSpeed, 2 by
            // default, while other eras just open in Idle.
            switch (NPC_Main.GetBehaviouType ().Era) {
            case NPCEra.EraI:
                break;
            case NPCEra.EraII:
                break;
            case NPCEra.EraIII:
                break;
            case NPCEra.Giant:
                NPC_Main.GetAnimator ().ChangeSpeed (NPC_Main.GetBehaviouType ().GiantAnimationSpeed);
                break;
            }

            isStarted = true;
        }
        #endregion

        #region Ranged
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Ranged) {
            State = NPCStates.Idle;
            isStarted = true;
        }
        #endregion

        #region Air

        #region Air(Plane and Dragon)

        // A grounded plane or dragon opens in FlyUp; if InAir is already true, State keeps
        // whatever value it had, and only the two listed tiers start dispatch.
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.AirWithContinueFire) {
            if (NPC_Main.GetBehaviouType ().InAir == false) {
                State = NPCStates.FlyUp;
            }

            switch (NPC_Main.GetBehaviouType ().Tier) {
            case AirForceTier.PatrolingAttack:
                isStarted = true;
                break;
            case AirForceTier.StayInAir:
                isStarted = true;
                break;
            }
        }
        #endregion

        #region Air With Static Fire (Chopper)

        // Choppers open in FlyUp whatever InAir says.
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.AirWithStaticFire) {
            State = NPCStates.FlyUp;
            isStarted = true;
        }
        #endregion

        #endregion

        #region Cars
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Cars) {
            State = NPCStates.Idle;
            isStarted = true;
        }
        #endregion

        #region Ships
        // Ships collect the NPCBehaviour of each PlaneParking below them, in child order, into
        // PlaneStoppingPoint; CheckShip walks this list when the ship dies.
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Ships) {
            NPC_Main.PlaneStoppingPoint = new List<NPCBehaviour> ();
            List<PlaneParking> parkings = new List<PlaneParking> ();
            GetComponentsInChildren<PlaneParking> (parkings);

            for (int i = 0; i < parkings.Count; i++) {
                NPC_Main.PlaneStoppingPoint.Add (parkings[i].PlaneToParkBehaviour);
            }
            State = NPCStates.Idle;
            isStarted = true;
        }
        #endregion

        #region Cavalry

        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Cavalry) {
            State = NPCStates.Idle;
            isStarted = true;
        }
        #endregion

    }

    // Update is called once per frame
    void Update () {
        if (isStarted) {
            switch (NPC_Main.GetBehaviouType ().Type) {
            case NPCTypes.Melee:
                FSMMelee ();
                break;

            case NPCTypes.Ranged:
                FSMRanged ();
                break;

            case NPCTypes.AirWithContinueFire:

                // A Tier other than PatrolingAttack or StayInAir falls through, so nothing runs
                // for that frame.
                switch (NPC_Main.GetBehaviouType ().Tier) {
                case AirForceTier.PatrolingAttack:
                    FSMAirFlyAndDown ();
                    break;
                case AirForceTier.StayInAir:
                    FSMAir ();
                    break;
                }
                break;

            case NPCTypes.AirWithStaticFire:
                FSMAirWithStaticFire ();
                break;

            case NPCTypes.Cars:
                FSMCars ();
                break;

            // Ships share the ranged machine, so their Attack state calls AttackRanged.
            case NPCTypes.Ships:
                FSMRanged ();
                break;
            case NPCTypes.Cavalry:
                FSMCavalry ();
                break;
            }
        }
    }

    #region FSM
    /// <summary>
    /// A State not handled here, such as FlyUp or Retreat, makes each frame a no-op until the state
    /// changes.
    /// </summary>
    private void FSMMelee () {
        switch (State) {
        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.Search ();
            break;

        case NPCStates.Chase:
            NPC_Main.Chase ();
            break;

        case NPCStates.Strafe:
            NPC_Main.Strafe ();
            break;

        case NPCStates.Attack:
            NPC_Main.Attack ();
            break;

        case NPCStates.Dead:
            NPC_Main.Dead ();
            break;
        }
    }

    /// <summary>
    /// Same as the melee machine except that Attack calls AttackRanged.
    /// </summary>
    private void FSMRanged () {
        switch (State) {
        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.Search ();
            break;

        case NPCStates.Chase:
            NPC_Main.Chase ();
            break;

        case NPCStates.Strafe:
            NPC_Main.Strafe ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackRanged ();
            break;

        case NPCStates.Dead:
            NPC_Main.Dead ();
            break;
        }
    }

    /// <summary>
    /// Air units use the air variants of search, chase, attack and death; FlyUp runs Fly until
    /// something changes the state, and Retreat calls RetreatForward.
    /// </summary>
    private void FSMAir () {
        switch (State) {
        case NPCStates.FlyUp:
            NPC_Main.Fly ();
            break;

        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.SearchAir ();
            break;

        case NPCStates.Chase:
            NPC_Main.ChaseAir ();
            break;

        case NPCStates.Strafe:
            NPC_Main.Strafe ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackAir ();
            break;

        case NPCStates.Dead:
            NPC_Main.DeadAir ();
            break;

        case NPCStates.Retreat:
            NPC_Main.RetreatForward ();
            break;

        }
    }

    /// <summary>
    /// Cavalry has no Strafe state; Chase, Attack and Retreat use the cavalry actions.
    /// </summary>
    private void FSMCavalry () {
        switch (State) {
        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.Search ();
            break;

        case NPCStates.Chase:
            NPC_Main.ChaseCavalry ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackCavalry ();
            break;

        case NPCStates.Dead:
            NPC_Main.Dead ();
            break;

        case NPCStates.Retreat:
            NPC_Main.RetreatForwardCavalry ();
            break;
        }
    }

    /// <summary>
    /// Same as FSMAir except that Retreat calls RetreatForwardGoesDown and there is an extra
    /// FlyDown state; PlaneParking sets a parked plane back to FlyUp after its delay.
    /// </summary>
    private void FSMAirFlyAndDown () {
        switch (State) {
        case NPCStates.FlyUp:
            NPC_Main.Fly ();
            break;

        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.SearchAir ();
            break;

        case NPCStates.Chase:
            NPC_Main.ChaseAir ();
            break;

        case NPCStates.Strafe:
            NPC_Main.Strafe ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackAir ();
            break;

        case NPCStates.Dead:
            NPC_Main.DeadAir ();
            break;

        case NPCStates.Retreat:
            NPC_Main.RetreatForwardGoesDown ();
            break;

        case NPCStates.FlyDown:
            NPC_Main.FlyDown ();
            break;

        }
    }

    /// <summary>
    /// Choppers use Fly for FlyUp but otherwise the ground search and chase, the ranged attack and
    /// the air death, with no Retreat state.
    /// </summary>
    private void FSMAirWithStaticFire () {
        switch (State) {
        case NPCStates.FlyUp:
            NPC_Main.Fly ();
            break;

        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.Search ();
            break;

        case NPCStates.Chase:
            NPC_Main.Chase ();
            break;

        case NPCStates.Strafe:
            NPC_Main.Strafe ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackRanged ();
            break;

        case NPCStates.Dead:
            NPC_Main.DeadAir ();
            break;
        }
    }

    /// <summary>
    /// Cars have no Strafe state, and Retreat calls RetreatBackward.
    /// </summary>
    private void FSMCars () {
        switch (State) {
        case NPCStates.Idle:
            NPC_Main.Idle ();
            break;

        case NPCStates.Search:
            NPC_Main.Search ();
            break;

        case NPCStates.Chase:
            NPC_Main.ChaseCars ();
            break;

        case NPCStates.Attack:
            NPC_Main.AttackCars ();
            break;

        case NPCStates.Dead:
            NPC_Main.Dead ();
            break;

        case NPCStates.Retreat:
            NPC_Main.RetreatBackward ();
            break;
        }
    }

    #endregion

    /// <summary>
    /// A request for the current state leaves it as it is; a new state is acted on at the next
    /// Update dispatch.
    /// </summary>
    public void ChangeNPCState (NPCStates CurrentState) {
        if (!State.Equals (CurrentState)) {
            State = CurrentState;
        }
    }

    /// <summary>
    /// CheckShip runs first so a dying ship releases its planes. Behaviour, mover, weapon and
    /// events go at once, the type data, this manager and the box collider after 2 s, the animator
    /// after 5 s. Unity defers Destroy to the end of the frame, so Behaviour.GetComponent still
    /// works below.
    /// </summary>
    public void NPCDead (NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent) {
        IsAlive = false;
        CheckShip ();
        Destroy (Behaviour);
        Destroy (Mover);
        Destroy (Anim, 5f);
        Destroy (Weapon);
        Destroy (behaviourType, 2f);
        Destroy (npcevent);
        isStarted = false;
        Destroy (StateManager, 2f);
        Destroy (Behaviour.GetComponent<NavMeshAgent> ());
        Destroy (Behaviour.GetComponent<NavMeshObstacle> ());
        Destroy (GetComponent<BoxCollider> (), 2f);
        // Marks the object, e.g. Unit becomes Unit(DEAD).
        gameObject.name = name + "(DEAD)";
    }

    /// <summary>
    /// Air death path: unlike NPCDead it skips the ship check and the NavMesh components, stops
    /// this manager's coroutines, removes the capsule collider at once and keeps the animator for
    /// only 2 s.
    /// </summary>
    public void NPCDeadAirPlaneDragon (NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent) {
        IsAlive = false;
        Destroy (Behaviour);
        Destroy (Mover);
        Destroy (Anim, 2f);
        Destroy (Weapon);
        Destroy (behaviourType, 2f);
        Destroy (npcevent);
        StopAllCoroutines ();
        isStarted = false;
        Destroy (StateManager, 2f);
        Destroy (GetComponent<CapsuleCollider> ());
        gameObject.name = name + "(DEAD)";

    }

    /// <summary>
    /// For a ship, each plane recorded in PlaneStoppingPoint at startup gets ChangeRetreatType.
    /// </summary>
    private void CheckShip () {
        if (NPC_Main.GetBehaviouType ().Type == NPCTypes.Ships) {

            for (int i = 0; i < NPC_Main.PlaneStoppingPoint.Count; i++) {
                NPC_Main.PlaneStoppingPoint[i].ChangeRetreatType ();
            }
        }
    }

    /// <summary>
    /// false halts dispatch without touching State, so true resumes in the same state; true before
    /// StartBattle starts dispatch with whatever State holds.
    /// </summary>
    public void PauseResumeStateMachine (bool val) {
        isStarted = val;
    }

}
