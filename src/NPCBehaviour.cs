using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Main NPC controller.
/// 
/// </summary>
[RequireComponent(typeof(BoxCollider),typeof(AudioSource))]
[RequireComponent(typeof(NPCBehaviourType),typeof(NPCEvents),typeof(NPCWeapon),typeof(NPCAnimator),typeof(NPCMovement),typeof(NPCStateManager))]

public class NPCBehaviour : MonoBehaviour
{
	#region Attributes
    [Header("MainMenu")]
    public bool IsForMainMenu;

    [Header("Base Attributes")]
    // Health of the character.
    public float Health = 100;

    // Weapon damage for the character is the main damage. So damage is the property of weapon and it has them in weapon's scriptable object.
    public float Damage = 100;
    [Header("NPC Attributes")]
	/// <summary> Unique int id for identification of the character. </summary>
	public int ID;

	/// <summary> The team of the character. </summary>
	public NPCTeams Team;

    /// <summary> The character's attack sound clip. </summary>
    public AudioClip Clip;


	public int CharacterId;
	public int UpgradeId;
	public SkinnedMeshRenderer Rend;

    [Range(0.01f, 20)]
    public float Offset;

	/// <summary> The number of characters that are attacking. </summary>
	public int CurrentAttackers;

	/// <summary> Contains information of characters attacking. </summary>
	public List<NPCs> NPCAttackers;

	#region ===Attack Attributes===
	/// <summary> The attack range of the standing unit. Look at some units attack range may change accordingly. </summary>
	[Header("Attack Attributes")]
	[Range(0, 5000)]
	public float AttackRange = 50.0f;

	/// <summary> The attack range of flying aircraft. </summary>
	[Range(0, 5000)]
	public float StrafeRange = 50.0f;

	/// <summary> The max attackers that a NPC can have at a time. </summary>
	public int MaxAttackers = 3;

	/// <summary> The angle that a NPC is allowed to fire at the target . </summary>
	public float AttackerAngle = 0.5f;

	/// <summary> Attack speed/cooldown. Look at some units attack speed may change accordingly. </summary>
	[Tooltip("For Air without delay set it to approach to zero")]
	public float AttackDelay = 2.0f;

	/// <summary> Take a deep breath before taking an action. </summary>
	public float IdleTime = 0.5f;
	#endregion

	/// <summary> How much speed to look at target. </summary>
	public float lookAtSpeed = 200;
	#endregion

	public float AttackTime;
	private bool updateTargetBool = true;

    /// <summary> Distance to target. More adequately squared distance. </summary>
    public float distanceToTarget;

	/// <summary> Angle to the target. </summary>
	public float angleToTarget;

	#region NPCs
	[Header("AI Attributes")]
	/// <summary> The current position transform of the target AI. </summary>
	public Transform TargetAI_T;

	/// <summary> The behaviour of the target AI to know its characteristics. </summary>
	public NPCBehaviour TargetAI_B;

	// The reference to state manager.
	private NPCStateManager NPC_State;

	// The reference to animator.
	private NPCAnimator NPC_Anim;

	// Reference to movement script.
	private NPCMovement NPC_Mover;

	// The reference to weapon script.
	private NPCWeapon NPC_Weapon;

	// The reference to events.
	private NPCEvents NPC_Events;

	// Reference to Character type script.
	private NPCBehaviourType NPC_BehaviourType;

	/// <summary> Duration to search. </summary>
	public float SearchDelay;

	/// <summary> Is the attack routine to be paused? </summary>
	private bool pauseRoutine;

	#endregion

	#region Ships
	[Header("Updrage Mesh")]
	public GameObject[] Levels;

	[Header("Ships Attribute")]
	/// <summary> List of stop points for ships. </summary>
	public List<NPCBehaviour> PlaneStoppingPoint;
	#endregion

	#region Private Variables
	/// <summary> The direction in which the character is standing. </summary>
	private Vector3 directionToTarget;

	/// <summary> Self transform of the character. </summary>
	private Transform Self;

	/// <summary> The main audio Source of the character. </summary>
	private AudioSource Source;

	private float speed;

	private float strafespeed;

	/// <summary> Character HUD renderer if any exists. </summary>
	private bl_Hud HUD;

	/// <summary> Retreat delay. </summary>
	private float retreatdelay;

	/// <summary> Store the retreat delay for the continuous firing unit. </summary>
	private float retreatdelaycounter;

	private List<SkinnedMeshRenderer> skin_mesh;
	private List<MeshRenderer> mesh_renderer;
	#endregion

	#region Boxcollider
	[HideInInspector]
	public BoxCollider boxCol;

	private float scale;

	private bool tmp;
	#endregion

	private Vector3 ScaleNew;

	private float moveUptime;

	private float moveDowntime;

	#region Initializations
	/// <summary>
	/// Initialize NPCBehaviour component. Add the required fields.
	/// </summary>
	public void InitializeNPCBehaviour()
	{
		skin_mesh = new List<SkinnedMeshRenderer>();
		mesh_renderer = new List<MeshRenderer>();
		// Runs before the look-at target and manager registration; it only hides the unused
		// levels, and DeleteExtraUpgradeMesh later destroys them.
		SwapingMeshForUpgrade();

		HUD = GetComponent<bl_Hud>();
		boxCol = GetComponent<BoxCollider>();
		NPC_State = GetComponent<NPCStateManager>();
		NPC_Anim = GetComponent<NPCAnimator>();
		NPC_Mover = GetComponent<NPCMovement>();
		NPC_Weapon = GetComponent<NPCWeapon>();

		NPC_Weapon.Init(this);
		NPC_Anim.Init();
		NPC_Mover.Init();

		ID = GetInstanceID();

		NPC_Events = GetComponent<NPCEvents>();
		NPC_BehaviourType = GetComponent<NPCBehaviourType>();

		// Assigns Self and registers this unit with NPCManager; Self must be set before any
		// distance or look-at call.
		ChangeLookAtTargetAccordingToObjectAndAssigning(this.gameObject);
		DeleteExtraUpgradeMesh();
		RotationAccordingToTeamType();

		Source = GetComponent<AudioSource>();
		speed = NPC_Mover.MoveSpeed;
		// Strafing runs at half the chase speed, taken once at init; later changes to MoveSpeed
		// are not picked up.
		strafespeed = NPC_Mover.MoveSpeed / 2;
		// A continuous-fire unit retreats two seconds' worth of 0.1 ticks after its attack delay.
		// Example: AttackDelay 2 gives a retreat after 4.
		retreatdelay = AttackDelay + 2.0f;

		GetComponentsInChildren<SkinnedMeshRenderer>(skin_mesh);
		GetComponentsInChildren<MeshRenderer>(mesh_renderer);
		// GetComponent may return null when there is no bl_Hud, and this line requires one.
		HUD.HudInfo.m_Target = this.transform;
		HUD.HudInfo.m_UpgradeNumber = UpgradeId;
		  if(NPC_Weapon.Weapon == NPCWeapons.AntiInfantry)//If anti infantary unit then we need to initialize some values
		{
      // Overrides the inspector AttackRange with the mesh depth times Offset. Example: bounds z of
      // 2 and Offset 3 give 6, which is then compared against a squared distance.
      AttackRange = Rend.bounds.size.z  * Offset;
		  print(Rend.bounds.size.z);
			// Starting the counter at AttackDelay makes the first attack check pass at once
			// instead of waiting a full cooldown.
			AttackTime = AttackDelay;//To be focused on the cooldown of the unit.
			scale = Rend.bounds.size.magnitude;
			// Example: a bounds magnitude of 12.8 gives a scale of 2, so ScaleNew is (2, 1, 2).
			scale = scale / 6.4f;
			ScaleNew = new Vector3(scale, 1.0f, scale);
		}
	}

	/// <summary>
	/// Deleted the upgrade character meshes that are not required.
	/// </summary>
	private void DeleteExtraUpgradeMesh()
	{
		for (int i = 0; i < Levels.Length; i++)
		{
			// int.Parse throws on any Levels entry whose name is not an integer, so every upgrade
			// object must be named by its upgrade id.
			if ((Levels[i] != null) && UpgradeId != int.Parse(Levels[i].name))
			{
				Destroy(Levels[i]);
			}
		}
	}

	private void SwapingMeshForUpgrade()
	{
		for (int i = 0; i < Levels.Length; i++)
		{
			if ((Levels[i] != null) && UpgradeId != int.Parse(Levels[i].name))
			{
				Levels[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Change the look at target according to the character.
	/// </summary>
	/// <param name="NewLookAtObject"></param>
	private void ChangeLookAtTargetAccordingToObjectAndAssigning(GameObject NewLookAtObject)
	{
		this.Self = NewLookAtObject.GetComponent<Transform>();
		NPCManager.Instance.AddToNPCList(this.Team, this, this.Self);
	}

	/// <summary>
	/// Each team has a different starting position and orientation. Changes rotation according to team.
	/// </summary>
	private void RotationAccordingToTeamType()
	{
		switch (Team)
		{
			case NPCTeams.TeamA:
				transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
				break;
			case NPCTeams.TeamB:
				transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
				break;
			default:
				break;
		}
	}
	#endregion

	#region Getters
	public NPCBehaviourType GetBehaviouType()
	{
		return this.NPC_BehaviourType;
	}

	public NPCStateManager GetStateMachine()
	{
		return this.NPC_State;
	}

	public NPCAnimator GetAnimator()
	{
		return this.NPC_Anim;
	}

	public NPCMovement GetNPCMovement()
	{
		return this.NPC_Mover;
	}
	#endregion

	public void Fly()
	{
		moveUptime += 0.1f;

		NPC_Mover.MoveSpeed = speed;
		NPC_Mover.StartMovement(TargetAI_T, false, true, false);

		NPC_BehaviourType.InAir = true;

		// moveUpTime is counted in 0.1 steps per call. Example: a value of 1 needs ten calls
		// before the state goes to Idle.
		if (moveUptime >= NPC_BehaviourType.moveUpTime)
		{
			moveUptime = 0;
			NPC_State.ChangeNPCState(NPCStates.Idle);
		}
	}

	public void FlyDown()
	{
		NPC_Mover.StartMovement(TargetAI_T, false, false, true);
		NPC_BehaviourType.InAir = false;
	}

	#region NPCBehaviour
	/// <summary>
	/// Rest standing at one point. Usually invoked after an attack animation.
	/// </summary>
	public void Idle()
	{
		//We need to clear all the targets.
		if (!IsForMainMenu)
		{
			TargetAI_T = null;
			TargetAI_B = null;
		}
		NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
		NPC_State.ChangeNPCState(NPCStates.Idle);

		// Idle advances 0.1 per call and leaves for Search (or Attack in the menu) after five
		// calls; it resets IdleTime, so the inspector value only sets the first wait.
		IdleTime += 0.1f;
		// On the main menu the targets are kept, so a unit given a target keeps attacking while
		// one with none stays idle.
		if (IdleTime >= 0.5)
		{
			IdleTime = 0;
			if (!IsForMainMenu)
			{
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
			else 
			{
				if(TargetAI_B == null)
				{
					NPC_State.ChangeNPCState(NPCStates.Idle);
				}
				else
				{
					NPC_State.ChangeNPCState(NPCStates.Attack);
				}
			}
		}
	}

	/// <summary>
	/// Clears attacker list and updates its current attackers.
	/// </summary>
	private void RefreshAttackersList()
	{
		// Clears the current target as well as pruning attackers, so every Search and Retreat also
		// drops the target.
		TargetAI_T = null;
		TargetAI_B = null;
		// Entries whose attacker was destroyed are dropped. The i-- re-checks the element that
		// shifted into the freed slot.
		for (int i = 0; i < NPCAttackers.Count; i++)
		{
			if (NPCAttackers[i].AI == null)
			{
				NPCAttackers.RemoveAt(i);
				DecreaseAttacker();
				i--;
			}
		}
	}
	private void DecreaseAttacker()
	{
		if (CurrentAttackers <= 0)
			CurrentAttackers = 0;
		else
			CurrentAttackers -= 1;
	}

	/// <summary>
	/// Look for any characters fallen in the range.
	/// </summary>
	/// <returns>True if found a valid character</returns>
	private bool LookForTarget()
	{
		TargetAI_T = null;
		TargetAI_B = null;

		if (NPCAttackers.Count == 0)
		{
			// The last flag is true only when this unit already has attackers.
			TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, false);
		}
		else
		{
			TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, true);
		}
		//This unit doesn't find a valid target.
		if (TargetAI_T == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The unit searches for units to attack.
	/// </summary>
	public void Search()
	{
			NPC_Events.OnStartSearching.Invoke();
			// Clears TargetAI_B, so the else branch below never runs and every search picks a
			// fresh target.
			ClearAttackerList();
				if (TargetAI_B == null)//Our target was killed so search for the next one.
				{
					NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
					if (!LookForTarget())//look for the next target, if there was none available, continue with the idle state.
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Idle);
					}
					else
					{
						NPC_Mover.StartMovement(TargetAI_T, true, false, false);
						NPC_State.ChangeNPCState(NPCStates.Chase);
					}
				}
				else//Chase our target.
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
	}

	public void SearchAir()
	{
			NPC_Events.OnStartSearching.Invoke();
			ClearAttackerList();
		
			if (TargetAI_B == null)//Our target was killed so search for the next one.
			{
				NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
				if (!LookForTarget())//look for the next target, if there was none available, continue with the idle state but in the air.
				{

				}
				else
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
			else//Chase our target.
			{
				NPC_Mover.StartMovement(TargetAI_T, true, false, false);
				NPC_State.ChangeNPCState(NPCStates.Chase);
			}
		
	}

	/// <summary>
	/// The unit is chasing the target unit/aircraft to arrive to its weapon's range.
	/// </summary>
	public void Chase()
	{
		pauseRoutine = true;
		updateTargetBool = true;

		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > AttackRange && TargetAI_B != null)
			{
				NPC_Mover.MoveSpeed = speed;
				NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
				NPC_State.ChangeNPCState(NPCStates.Chase);
			}
			else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Attack);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}
	/// <summary>
	/// The unit is chasing the target unit/aircraft to arrive to its weapon's range.
	/// </summary>
	public void ChaseCavalry()
	{
		pauseRoutine = true;
		updateTargetBool = true;

		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > AttackRange && TargetAI_B != null)
			{
				NPC_Mover.MoveSpeed = speed;
				NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
				NPC_State.ChangeNPCState(NPCStates.Chase);
			}
			else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
			{
				NPC_State.ChangeNPCState(NPCStates.Attack);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void ChaseAir()
	{
		pauseRoutine = true;
		updateTargetBool = true;

		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > StrafeRange && TargetAI_B != null)
			{
				if(NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
				{
					NPC_Mover.RotateSpeed = NPC_BehaviourType.AttackRotateSpeed;
				}
				NPC_Mover.MoveSpeed = speed;
				NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
				NPC_State.ChangeNPCState(NPCStates.Chase);
			}
			else if (DistanceToTarget() <= StrafeRange && TargetAI_B != null)
			{
				NPC_State.ChangeNPCState(NPCStates.Strafe);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void ChaseCars()
	{
		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > AttackRange && TargetAI_B != null)
			{
				NPC_Mover.MoveSpeed = speed;
				NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
				NPC_State.ChangeNPCState(NPCStates.Chase);
			}
			else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
			{
				NPC_State.ChangeNPCState(NPCStates.Attack);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	/// <summary>
	/// Get the squared distance between NPCs.
	/// </summary>
	/// <returns>The squared distance between the NPCs </returns>
	private float DistanceToTarget()
	{
		if (TargetAI_T != null || TargetAI_B != null)
		{
			// Squared distance (sqrMagnitude), so every range compared against it is also squared:
			// an AttackRange of 50 means about 7.07 units. Only TargetAI_T is read here, so a null
			// TargetAI_T with a set TargetAI_B still reaches this line.
			directionToTarget = TargetAI_T.position - Self.position;
			this.distanceToTarget = directionToTarget.sqrMagnitude;
			return this.distanceToTarget;
		}
		else
		{
			// Zero means "in range" to every caller that compares with <=, so a missing target can
			// fall through to an attack branch.
			return 0;
		}
	}

	/// <summary>
	/// Do the strafe movement for the planes.
	/// </summary>
	public void Strafe()
	{
		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > AttackRange && TargetAI_B != null)
			{
				NPC_Mover.MoveSpeed = strafespeed;
				NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
				NPC_State.ChangeNPCState(NPCStates.Strafe);
			}
			else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Attack);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void StrafeAir()
	{
		if (TargetAI_B != null)
		{
			if (DistanceToTarget() > AttackRange && TargetAI_B != null)
			{
				NPC_Mover.MoveSpeed = strafespeed;
				NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
				NPC_State.ChangeNPCState(NPCStates.Strafe);
			}
			else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
			{
				NPC_State.ChangeNPCState(NPCStates.Attack);
			}
			else if (TargetAI_B == null)
			{
				NPC_Mover.StopMovement();
				NPC_State.ChangeNPCState(NPCStates.Search);
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	/// <summary>
	/// Look at the target which is standing/moving. ie Update the rotation of the unit.
	/// </summary>
	private float LookAtTarget()
	{
		Quaternion rotation = Quaternion.LookRotation(TargetAI_T.position - Self.position);
		// The yaw is lerped on raw Euler values, so when it crosses 0/360 it turns the long way
		// round. A lookAtSpeed of 200 times a typical deltaTime gives a t above 1, which Lerp
		// clamps to snap at once.
		float yaw = Mathf.Lerp(Self.rotation.eulerAngles.y, rotation.eulerAngles.y, Time.deltaTime * lookAtSpeed);
		Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, yaw, Self.rotation.eulerAngles.z));
		Vector3 direction = (TargetAI_T.position - Self.position).normalized;
		angleToTarget = Vector3.Dot(direction, Self.forward);
		return angleToTarget;
	}

	/// <summary>
	/// Do the attack routine. If the weapon doesn't need a delay then ignore the state variable.
	/// </summary>
	public void Attack()
	{
		if (TargetAI_T != null)
		{
			NPC_Events.OnStartAttacking.Invoke();
			pauseRoutine = false;
			updateTargetBool = false;
			if (DistanceToTarget() <= AttackRange)
			{
				// Dot product of unit vectors: 1 means facing the target, 0 means at right angles.
				// Firing needs a value above AttackerAngle, so 0.5 allows about 60 degrees either
				// side.
				if (LookAtTarget() > AttackerAngle)
				{
					if (TargetAI_T != null && TargetAI_B != null)
					{
						// Each call adds a fixed 0.1, so the cooldown counts calls, not seconds.
						// Example: AttackDelay 2 fires on the 20th call.
						AttackTime += 0.1f;
						if (AttackTime >= AttackDelay)
						{
                            // Range(int, int) excludes the upper bound, so this picks 1 or 2 with
                            // equal odds and default never runs.
                            switch (UnityEngine.Random.Range(1, 3))
                            {
                                case 1:
                                // A new attack animation starts only when neither attack clip nor
                                // the damage clip is playing on layer 0, so hits and attacks are
                                // not cut off mid-clip.
                                if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState))
                                    {
                                        if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1))
                                        {
                                            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState))
                                            {
                                                NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                            }
                                        }

                                    }
                                    break;
                                case 2:
                                    if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState))
                                    {
                                        if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1))
                                        {
                                            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState))
                                            {
                                                NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                            }
                                        }
                                    }
                                    break;
    
                                default:
                                    break;
                            }
							// The weapon fires and the cooldown resets even when the animation was
							// skipped above.
							AttackTime = 0.0f;
							NPC_Weapon.Target = TargetAI_T;
							NPC_Weapon.FireWeapon();
							if (Clip != null) { Source.volume = UnityEngine.Random.Range(0.3f, 0.8f); Source.PlayOneShot(Clip);}
						}
					}
					else
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Search);
					}
				}
			}
			else
			{
				if (DistanceToTarget() > AttackRange)
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void AttackCavalry()
	{
		if (TargetAI_T != null)
		{
			NPC_Events.OnStartAttacking.Invoke();
			pauseRoutine = false;
			updateTargetBool = false;
			if (DistanceToTarget() <= AttackRange)
			{
				if (LookAtTarget() > AttackerAngle)
				{
					if (TargetAI_T != null && TargetAI_B != null)
					{
						AttackTime += 0.1f;
						if (AttackTime >= AttackDelay)
						{
							AttackTime = 0.0f;
							NPC_Weapon.FireWeapon();
							if (Clip != null) { Source.PlayOneShot(Clip); }
							// Creates the retreat point once, in front along local z, parented to
							// this unit; RetreatForwardCavalry relies on it already being set.
							if (NPC_BehaviourType.RetreatPoint == null)
							{
								Vector3 point = new Vector3(0, 0, NPC_BehaviourType.RetreatPointOffset);
								NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
								NPC_BehaviourType.RetreatPoint.localPosition = point;
							}

							NPC_State.ChangeNPCState(NPCStates.Retreat);
						}
					}
					else
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Search);
					}
				}
			}
			else
			{
				if (DistanceToTarget() > AttackRange)
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void AttackRanged()
	{
		if (TargetAI_T != null)
		{
			NPC_Events.OnStartAttacking.Invoke();
			pauseRoutine = false;
			updateTargetBool = false;
			if (DistanceToTarget() <= AttackRange)
			{
				if (LookAtTarget() > AttackerAngle)
				{
					if (TargetAI_T != null && TargetAI_B != null)
					{
						AttackTime += 0.1f;
						// Starts the attack animation once 85% of the cooldown has passed, so it
						// plays before the shot. Example: AttackDelay 2 begins animating when
						// AttackTime passes 1.7.
						if (AttackTime / AttackDelay > 0.85f)
						{
							switch (UnityEngine.Random.Range(1, 3))
							{
								case 1:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
									break;
								case 2:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
									break;
							}
						}
						if (AttackTime >= AttackDelay)
						{
							AttackTime = 0.0f;
							NPC_Weapon.FireWeapon();
							// Kamikaze-era units go straight to Dead after firing their one shot.
							FilterKamikaze();
							if (Clip != null) { Source.PlayOneShot(Clip); }
						}
					}
					else
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Search);
					}
				}
			}
			else
			{
				if (DistanceToTarget() > AttackRange)
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void AttackAir()
	{
		if (TargetAI_T != null)
		{
			NPC_Events.OnStartAttacking.Invoke();
			pauseRoutine = false;
			updateTargetBool = false;
			if (DistanceToTarget() <= AttackRange)
			{
				if (LookAtTarget() > AttackerAngle)
				{
					if (TargetAI_T != null && TargetAI_B != null)
					{
						AttackTime += 0.1f;
						if (AttackTime / AttackDelay > 0.85f)
						{
							switch (UnityEngine.Random.Range(1, 3))
							{
								case 1:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
									break;
								case 2:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
									break;
							}
						}
						if (AttackTime >= AttackDelay)
						{
							AttackTime = 0.0f;
							NPC_Weapon.FireWeapon();
							if (Clip != null) { Source.PlayOneShot(Clip); }
							NPC_State.ChangeNPCState(NPCStates.Retreat);
						}
					}
					else
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Search);
					}
				}
			}
			else
			{
				if (DistanceToTarget() > AttackRange)
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}

	public void AttackCars()
	{
		if (TargetAI_T != null)
		{
			NPC_Events.OnStartAttacking.Invoke();
			pauseRoutine = false;
			updateTargetBool = false;
			if (DistanceToTarget() <= AttackRange)
			{
				if (LookAtTarget() > AttackerAngle)
				{
					if (TargetAI_T != null && TargetAI_B != null)
					{
						AttackTime += 0.1f;
						retreatdelaycounter += 0.1f;
						if (AttackTime / AttackDelay > 0.85f)
						{
							switch (UnityEngine.Random.Range(1, 3))
							{
								case 1:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
									break;
								case 2:
									NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
									break;
							}
						}
						if (AttackTime >= AttackDelay)
						{
							AttackTime = 0.0f;
							NPC_Weapon.FireWeapon();
							if (Clip != null)
							{
								Source.PlayOneShot(Clip);
							}
						}
						if (retreatdelaycounter >= retreatdelay)
						{
							retreatdelaycounter = 0.0f;
							NPC_State.ChangeNPCState(NPCStates.Retreat);
						}
					}
					else
					{
						NPC_Mover.StopMovement();
						NPC_State.ChangeNPCState(NPCStates.Search);
					}
				}
			}
			else
			{
				if (DistanceToTarget() > AttackRange)
				{
					NPC_Mover.StartMovement(TargetAI_T, true, false, false);
					NPC_State.ChangeNPCState(NPCStates.Chase);
				}
			}
		}
		else
		{
			NPC_Mover.StopMovement();
			NPC_State.ChangeNPCState(NPCStates.Search);
		}
	}
	#endregion

	public void FilterKamikaze()
	{
		switch (NPC_BehaviourType.Era)
		{
			case NPCEra.Kamikaze:
				NPC_State.ChangeNPCState(NPCStates.Dead);
				break;
			default:
				break;
		}
	}

	#region Retreat
	/// <summary>
	/// It will retreat to designated point.
	/// </summary>
	public void RetreatForward()
	{
		RefreshAttackersList();
		// TrimExcess runs before Clear, so the list's capacity is not shrunk to zero.
		NPCAttackers.TrimExcess();
		NPCAttackers.Clear();
		CurrentAttackers = 0;
		NPC_BehaviourType.cooldown += 0.1f;
		if (NPC_BehaviourType.RetreatPoint == null)
		{
			Vector3 point = new Vector3(0, 0, NPC_BehaviourType.RetreatPointOffset);
			NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
			NPC_BehaviourType.RetreatPoint.localPosition = point;

			// The point is unparented so it stays fixed in the world while the unit moves toward
			// it.
			NPC_BehaviourType.RetreatPoint.parent = null;

			NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
			NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);

			if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
			{
				NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
			}
		}
		// The cooldown rises 0.1 per call, so retreatCoolDown counts calls. Once it is reached,
		// the point is destroyed and cleared so the next retreat makes a fresh one.
		if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
		{
			NPC_BehaviourType.cooldown = 0;
			NPC_State.ChangeNPCState(NPCStates.Search);
			NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
			NPC_BehaviourType.RetreatPoint = null;
		}
	}

	public void RetreatForwardCavalry()
	{
		RefreshAttackersList();
		NPCAttackers.TrimExcess();
		NPCAttackers.Clear();
		CurrentAttackers = 0;
		NPC_BehaviourType.cooldown += 0.1f;

			// There is no null check here; RetreatPoint must already come from AttackCavalry.
			NPC_BehaviourType.RetreatPoint.parent = null;

			NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
			NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);

			if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
			{
				NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
			}
		if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
		{
			NPC_BehaviourType.cooldown = 0;
			NPC_State.ChangeNPCState(NPCStates.Search);
			NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
			NPC_BehaviourType.RetreatPoint = null;
		}
	}

	public void RetreatForwardGoesDown()
	{
		RefreshAttackersList();
		NPCAttackers.TrimExcess();
		NPCAttackers.Clear();
		CurrentAttackers = 0;

		NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
		NPC_Mover.StartMovement(NPC_BehaviourType.LandingPoint, true, false, false);

		if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
		{
			NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
		}

		if (NPC_BehaviourType.LandingPoint != null)
		{
			// The landing point counts as reached within 0.2 on both x and z.
			if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.x - Self.position.x) < 0.2f)
			{
				if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.z - Self.position.z) < 0.2f)
				{
					NPC_State.ChangeNPCState(NPCStates.FlyDown);
				}
			}
		}
	}

	/// <summary>
	/// It will retreat to designated point.
	/// </summary>
	public void RetreatBackward()
	{
		RefreshAttackersList();
		NPCAttackers.TrimExcess();
		NPCAttackers.Clear();
		CurrentAttackers = 0;
		NPC_BehaviourType.cooldown += 0.1f;
		if (NPC_BehaviourType.RetreatPoint == null)
		{
			Vector3 point = new Vector3(0, 0, -NPC_BehaviourType.RetreatPointOffset);
			NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
			NPC_BehaviourType.RetreatPoint.localPosition = point;
			NPC_BehaviourType.RetreatPoint.parent = null;
			NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
			// The same as RetreatForward but behind the unit, and it passes false as the first
			// movement flag.
			NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, false, false, false);
		}
		if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
		{
			NPC_BehaviourType.cooldown = 0;
			NPC_State.ChangeNPCState(NPCStates.Search);
			NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
			NPC_BehaviourType.RetreatPoint = null;
		}
	}

	public void ChangeRetreatType()
	{
		NPC_BehaviourType.Tier = AirForceTier.StayInAir;
		// Stops every coroutine on the state manager before restarting the battle loop with the
		// new tier.
		NPC_State.StopAllCoroutines();
		NPC_State.StartBattle();
	}

	#endregion

	#region Receive Damage

	/// <summary>
	/// The character receive a fixed amount of damage.
	/// </summary>
	/// <param name="DamageAmount">The amount receiving</param>
	public void ReceiveDamage(float DamageAmount)
	{
    print("Getting Damage");
		NPC_Events.OnRecieveDamage.Invoke();

		// A unit already at zero health only re-enters Dead; no effect or animation plays.
		if (Health <= 0)
		{
			NPC_State.ChangeNPCState(NPCStates.Dead);
			return;
		}
		else if (Health - DamageAmount > 0)
		{
			if (NPC_BehaviourType.EffectPoint != null)
			{
				Transform trans = PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.BloodEffect, this.NPC_BehaviourType.EffectPoint.transform.position, this.NPC_BehaviourType.BloodEffect.transform.rotation);
				// The pooled blood effect returns to the pool after half a second.
				PoolManager.Pools["Projectiles"].Despawn(trans, 0.5f);
			}
			Health = Health - DamageAmount;
            // The damage animation does not interrupt an attack clip or restart itself.
            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState)) {
                if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState)) {
                    if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1)) {
                        NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
                    }
                }

            }
		}
		else
		{
			Health = 0;
			NPC_State.ChangeNPCState(NPCStates.Dead);
		}
	}

	/// <summary>
	/// After a time delay, the unit started hunting for its target. Time delay is the flying elevator 
	/// offset on flying units/transition between take off and going to the target.
	/// </summary>
	/// <returns></returns>
	IEnumerator ChangeAfterDelay()
	{
		// This uses real time, so time scale or pause does not stretch the delay.
		yield return new WaitForSecondsRealtime(0.25f);
		NPC_Mover.StartMovement(TargetAI_T, true, false, false);
		NPC_State.PauseResumeStateMachine(true);
		Destroy(this.GetComponent<Rigidbody>());
        tmp = true;
	}

	public void ReceiveDamageDragon(float DamageAmount)
	{
		NPC_Events.OnRecieveDamage.Invoke();

		if (Health <= 0)
		{
			NPC_State.ChangeNPCState(NPCStates.Dead);
			return;
		}
		else if (Health - DamageAmount > 0)
		{
			if (NPC_BehaviourType.EffectPoint != null)
			{
				if (NPC_BehaviourType.BloodEffect != null)
				{
					Transform trans = PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.BloodEffect, this.NPC_BehaviourType.EffectPoint.transform.position, this.NPC_BehaviourType.BloodEffect.transform.rotation);
					PoolManager.Pools["Projectiles"].Despawn(trans, 0.50f);
				}
				if (NPC_BehaviourType.Type == NPCTypes.AirWithStaticFire)
				{
					Transform trans = PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.DragonHitEffectParticle, this.NPC_BehaviourType.EffectPoint.transform.position, Quaternion.identity);
					PoolManager.Pools["Projectiles"].Despawn(trans, 1f);
				}
			}
			Health = Health - DamageAmount;
			NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
		}
		else
		{
			Health = 0;
			NPC_State.ChangeNPCState(NPCStates.Dead);
		}
	}

	public void ReceiveDamageGiant(float DamageAmount)
	{
		NPC_Events.OnRecieveDamage.Invoke();

		if (Health <= 0)
		{
			NPC_State.ChangeNPCState(NPCStates.Dead);
			return;
		}
		else if (Health - DamageAmount > 0)
		{
			if (NPC_BehaviourType.EffectPoint != null)
			{
					Transform trans = PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.BloodEffect, this.NPC_BehaviourType.EffectPoint.transform.position, this.NPC_BehaviourType.BloodEffect.transform.rotation);
					PoolManager.Pools["Projectiles"].Despawn(trans, 0.5f);
			}
			Health = Health - DamageAmount;
			// Giants take damage without playing the damage animation.
			if (NPC_BehaviourType.Era != NPCEra.Giant)
			{
				NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
			}
		}
		else
		{
			Health = 0;
			NPC_State.ChangeNPCState(NPCStates.Dead);
		}
	}

	/// <summary>
	/// Deactivates the UNITY MESH of the unit's mesh and its parts if there are more than one.
	/// </summary>
	/// <param name="mesh_render"></param>
	/// <param name="skin_meshed"></param>
	private void DeactiveMesh(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
	{
		for (int i = 0; i < mesh_render.Count; i++)
		{
			mesh_render[i].enabled = false;
		}
		for (int i = 0; i < skin_meshed.Count; i++)
		{
			skin_meshed[i].enabled = false;
		}
	}

	/// <summary>
	/// Remove the NPC from the queue on NPC manager.
	/// </summary>
	public void RemoveNPC()
	{
		NPCManager.Instance.RemoveFromNPCList(this.Team, this, this.Self);
		Destroy(gameObject);
	}

	public void Dead()
    {
        NPC_Events.OnDead.Invoke();
        // Unregisters from the target's attacker list first, so the target does not keep a dead
        // attacker counted.
        if (TargetAI_B)
            TargetAI_B.RemoveAttacker(this);
        switch (NPC_BehaviourType.DeadEffect) {

            case DeadType.ByAnimation:
                NPC_Anim.UpdateAnimator(NPC_Anim.DeathState);
                gameObject.AddComponent<DeathMovement>();
                break;
            case DeadType.ByRagdoll:
                // The original meshes are hidden rather than destroyed, so the ragdoll replaces
                // them visually while this object stays for the death handling below.
                DeactiveMesh(mesh_renderer, skin_mesh);
                GameObject ragdoll = Instantiate(NPC_BehaviourType.RagDoll, transform.position, transform.rotation);

                List<SkinnedMeshRenderer> skin_meshed = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> mesh_re = new List<MeshRenderer>();
                ragdoll.GetComponentsInChildren<SkinnedMeshRenderer>(skin_meshed);
                ragdoll.GetComponentsInChildren<MeshRenderer>(mesh_re);

                ChangeMaterial(mesh_re, skin_meshed, CharacterId);

                break;
            case DeadType.ByReplacingObject:

                GameObject replacement = Instantiate(NPC_BehaviourType.DeadReplacement, transform.position, transform.rotation);

                List<SkinnedMeshRenderer> skin_meshedNew = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> mesh_reNew = new List<MeshRenderer>();

                replacement.GetComponentsInChildren<SkinnedMeshRenderer>(skin_meshedNew);
                replacement.GetComponentsInChildren<MeshRenderer>(mesh_reNew);

                ChangeMaterial(mesh_reNew, skin_meshedNew, CharacterId);
                gameObject.AddComponent<DeathMovement>();

                break;
            case DeadType.ByThrowingChild:

                NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
                NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
                NPC_BehaviourType.ChildThrowing.AddComponent<BoxCollider>();
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, -1) * 5, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1, 0, 1) * 5, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.gameObject.AddComponent<ConstantForce>();
                // A tiny constant downward force; it keeps a ConstantForce component present with
                // almost no effect.
                NPC_BehaviourType.ChildThrowing.GetComponent<ConstantForce>().force = new Vector3(0, -0.00000001f, 0);
                NPC_BehaviourType.ChildThrowing.GetComponent<BoxCollider>().enabled = false;
                gameObject.AddComponent<DeathMovement>();

                break;
            default:
                break;
        }

		if(NPC_BehaviourType.Particle != null)
		{
			PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.Particle, this.transform.position, Quaternion.identity);
		}
		// Leaving the manager list before EndBattle means searches after this no longer return
		// this unit.
		NPCManager.Instance.RemoveFromNPCList(this.Team, this, this.Self);
		NPCManager.Instance.EndBattle(this);

        NPC_Mover.MoverDead();
        NPC_State.NPCDead(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }

	public void DeadAir()
    {
        NPC_Events.OnDead.Invoke();
        if (TargetAI_B)
            TargetAI_B.RemoveAttacker(this);

		// ChildThrowing must be set for every air unit that dies through this path.
		NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
		NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
		NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, -1) * 5, ForceMode.Impulse);

		if (NPC_BehaviourType.ApplyTorqueOnDead)
		{
			NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1, 0, 1) * 5, ForceMode.Impulse);
		}

		if (NPC_BehaviourType.Particle != null)
		{
			PoolManager.Pools["Projectiles"].Spawn(this.NPC_BehaviourType.Particle, this.transform.position, Quaternion.identity);
		}

		NPCManager.Instance.RemoveFromNPCList(this.Team, this, this.Self);
		NPCManager.Instance.EndBattle(this);

        NPC_Mover.MoverDead();
        NPC_State.NPCDeadAirPlaneDragon(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }

    #endregion
    /// <summary>
    /// Change the look of NPC when generated using meta's. 
    /// We need metaIndex because at last index its random meta.
    /// </summary>
    /// <param name="mesh_render"></param>
    /// <param name="skin_meshed"></param>
    /// <param name="metaIndex"></param>
    private void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed, int metaIndex)
    {
        for (int i = 0; i < mesh_render.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                // Reading .material makes a per-renderer instance, so the name checked is the
                // instance name.
                if (!mesh_render[i].material.name.Contains("_Edit"))
                {
                    // Materials whose name contains "_Edit" are kept; all others get the team
                    // material from meta entry metaIndex, which must be a valid index into the meta
                    // list.
                    mesh_render[i].material = GameMeta.GetMetaList()[metaIndex].TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (!mesh_render[i].material.name.Contains("_Edit"))
                {
                    mesh_render[i].material = GameMeta.GetMetaList()[metaIndex].TeamB;
                }
            }

        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                if (!skin_meshed[i].material.name.Contains("_Edit"))
                {
                    skin_meshed[i].material = GameMeta.GetMetaList()[metaIndex].TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (!skin_meshed[i].material.name.Contains("_Edit"))
                {
                    skin_meshed[i].material = GameMeta.GetMetaList()[metaIndex].TeamB;
                }
            }


        }

    }

    /// <summary>
    /// Change the character material.
    /// </summary>
    /// <param name="mesh_render"></param>
    /// <param name="skin_meshed"></param>
    private void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
	{
        for (int i = 0; i < mesh_render.Count; i++)
        {
            if ((Team == NPCTeams.TeamA))
            {
                if (!mesh_render[i].material.name.Contains("_Edit"))
                {
                    mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                }
            }
            else if ((Team == NPCTeams.TeamB))
            {
                if (!mesh_render[i].material.name.Contains("_Edit"))
                {
                    mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                }
            }

        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            if ((Team == NPCTeams.TeamA))
            {
                if (!skin_meshed[i].material.name.Contains("_Edit"))
                {
                    skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                }
            }
            else if ((Team == NPCTeams.TeamB))
            {
                if (!skin_meshed[i].material.name.Contains("_Edit"))
                {
                    skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                }
            }

        }

	}

	#region Custom functions
	/// <summary>
	/// Look at a target given.
	/// </summary>
	public void LookAtCustom(float LookSpeed, Transform target)
	{
		Quaternion rotation = Quaternion.LookRotation(target.position - Self.position);
		float yaw = Mathf.Lerp(Self.rotation.eulerAngles.y, rotation.eulerAngles.y, Time.deltaTime * LookSpeed);
		this.Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, yaw, Self.rotation.eulerAngles.z));
	}
	#endregion

	#region Attackers Assigner/Flusher
	/// <summary>
	/// Adds the attacker for blocking.
	/// </summary>
	public void AssignAttacker(Transform Attacker_Transform, NPCBehaviour Attacker_Behaviour)
	{
		this.NPCAttackers.Add(new NPCs(Attacker_Behaviour, Attacker_Transform));
		this.CurrentAttackers++;
	}

	public void RemoveAttacker(NPCBehaviour Attacker)
	{
		for (int i = 0; i < this.NPCAttackers.Count; i++)
		{
			// After RemoveAt the index is not stepped back, so an adjacent duplicate of the same
			// attacker is skipped. A null AI entry throws here.
			if (NPCAttackers[i].AI.Equals(Attacker))
			{
				this.NPCAttackers.RemoveAt(i);
				// Unlike DecreaseAttacker, this can take CurrentAttackers below zero.
				this.CurrentAttackers--;
			}
		}
	}

	/// <summary>
	/// Flush the attack array list.
	/// </summary>
	public void ClearAttackerList()
	{
		RefreshAttackersList();
	}
	#endregion
}
