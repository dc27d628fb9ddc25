/*
 * Holds a unit's configuration and has no behaviour of its own. Type, Era, Tier and InAir decide
 * which opening state and per-frame state machine NPCStateManager uses, and the remaining fields
 * tune retreating, flying, hit effects, death handling and giant animation speed.
 */
using UnityEngine;

public class NPCBehaviourType : MonoBehaviour {
    public NPCTypes Type;
    public NPCEra Era;
    public AirForceTier Tier;

    [Header ("Retreat Controls")]
    public float cooldown;
    public float RetreatPointOffset = 20f;
    public float retreatCoolDown = 5f;
    public float moveUpTime = 2f, moveDowntime = 2f;
    [Header ("Air Controls")]
    public Transform RetreatPoint;
    public float rotatespeed;
    public float AttackRotateSpeed;
    public Transform LandingPoint;
    public bool InAir;
    [Header ("Hit Effects")]
    public GameObject BloodEffect;
    public GameObject EffectPoint;
    public GameObject DragonHitEffectParticle;
    [Header ("Dead Types")]
    public DeadType DeadEffect;
    public GameObject RagDoll;
    public GameObject ChildThrowing;
    public GameObject DeadReplacement;
    public GameObject Particle;
    [Header ("Giant Control")]
    public float GiantAnimationSpeed = 2f;
    [Header ("Air Dead")]
    public bool ApplyTorqueOnDead;
}
