/*
 * Fires a unit's weapon at its current target in one of three ways chosen by Weapon: melee damage
 * dealt directly, a volley of pooled projectiles from every origin at once, or a sequence of shots
 * spaced by SequencialShootingDelay. Init must run first: it takes the owning NPCBehaviour, sets
 * the enemy team name as TargetMask and, for ranged weapons, builds the layer bitmask that bullets
 * are given. Each shot reads the target through NPC_Main.TargetAI_T and distanceToTarget, so a
 * target must be set before FireWeapon. Bullets and sparks are spawned from and returned to the
 * PathologicalGames pool named Projectiles.
 */
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

public class NPCWeapon : MonoBehaviour {
    [Header ("Weapon Properties")]
    public NPCWeapons Weapon;
    /// <summary>
    /// Name of the enemy team; Init overwrites any inspector value.
    /// </summary>
    public string TargetMask;
    public float DamageAmount;
    public AudioClip AttackSound;

    [Header ("Projectile Properties")]
    public GameObject BulletPrefab;
    public Transform[] ProjectileOrigin;
    public GameObject spark;
    public Transform[] SparkOrigin;
    public float OriginOffset;
    public float AttackDelay = 1f;

    [Header ("Sequencial Shooting")]
    public GameObject SequencialBulletPrefab;
    public Transform[] SequencialProjectileOrigin;
    public GameObject Sequencialspark;
    public Transform[] SequencialSparkOrigin;
    public float SequencialOriginOffset;
    public float SequencialShootingDelay = 1f;

    private NPCBehaviour NPC_Main;
    private NPCProjectileBullet TempBullet;
    /// <summary>
    /// A bitmask, not a layer number: 1 shifted left by the target team's layer, so a layer
    /// numbered 11 gives 2048.
    /// </summary>
    private int LayerIndex;
    private AudioSource Audio;
    private Transform Bullet;
    private NPCMeleeWeaponAttack MeleeAttack;
    private WaitForSeconds SequencialShootingDelayRoutine;
    private GetLayers Layer;

    public Transform Target;

    private Quaternion rotation;
    private Quaternion sequencialrotation;

    public void Init (NPCBehaviour Behaviour) {
        NPC_Main = Behaviour;
        Audio = GetComponent<AudioSource> ();

        // Player units target TeamB and all others TeamA.
        if (NPCManager.Instance.IsPlayerNPC (NPC_Main.Team)) {
            TargetMask = "TeamB";
        }

        else {
            TargetMask = "TeamA";
        }

        DamageAmount = NPC_Main.Damage;

        // MELEE leaves LayerIndex at 0; melee damage never reads it.
        switch (Weapon) {
        case NPCWeapons.PROJECTILE:
            DamageAmount = NPC_Main.Damage;
            LayerIndex = 1 << LayerMask.NameToLayer (TargetMask);
            break;
        case NPCWeapons.SEQUENCIAL:
            DamageAmount = NPC_Main.Damage;
            LayerIndex = 1 << LayerMask.NameToLayer (TargetMask);
            break;
        }

        MeleeAttack = GetComponentInChildren<NPCMeleeWeaponAttack> ();
        // Built once here, so changing SequencialShootingDelay after Init has no effect.
        SequencialShootingDelayRoutine = new WaitForSeconds (SequencialShootingDelay);
    }

    /// <summary>
    /// Returns 10 for TeamA and 11 for TeamB with MyTeam, swapped with EnemyTeam; any other team
    /// falls out of the switch and gets 12.
    /// </summary>
    private int GetTeamLayer (GetLayers layervalue, NPCTeams Team) {
        switch (layervalue) {
        case GetLayers.MyTeam:
            if (Team == NPCTeams.TeamA)
                return 10;

            else if (Team == NPCTeams.TeamB)
                return 11;

            break;

        case GetLayers.EnemyTeam:
            if (Team == NPCTeams.TeamA)
                return 11;

            else if (Team == NPCTeams.TeamB)
                return 10;

            break;
        }

        return 12;

    }

    /// <summary>
    /// The attack sound plays once per call for every weapon type, even while a sequential weapon's
    /// later shots are still to come.
    /// </summary>
    public void FireWeapon () {
        switch (Weapon) {
        case NPCWeapons.MELEE:
            FireMeleeWeapon ();
            break;

        case NPCWeapons.PROJECTILE:
            FireProjectileWeapon ();
            break;

        case NPCWeapons.SEQUENCIAL:
            FireProjectileWeaponSequencial ();
            break;
        }

        Audio.PlayOneShot (AttackSound);
    }

    public void FireMeleeWeapon () {
        // Giants shake the camera half a second after each blow.
        if (NPC_Main.GetBehaviouType ().Era == NPCEra.Giant) {
            Invoke ("ShakeCamera", .5f);
        }
        // Uses NPC_Main.Damage rather than DamageAmount, and needs Target to carry an
        // NPCBehaviour.
        Target.GetComponent<NPCBehaviour> ().ReceiveDamage (NPC_Main.Damage);
    }

    private void ShakeCamera () {
        CameraMovement.Instance.CameraShake ();
    }

    public void FireProjectileWeapon () {
        InstantiateBullet ();
        InstantiateSpark ();
    }

    /// <summary>
    /// One bullet per ProjectileOrigin: each origin is first turned toward the target, then a
    /// bullet is spawned along it and configured.
    /// </summary>
    private void InstantiateBullet () {
        for (int i = 0; i < ProjectileOrigin.Length; i++) {
            TargetOffset (ProjectileOrigin[i]);

            Bullet =
                PoolManager.Pools["Projectiles"].Spawn (BulletPrefab, ProjectileOrigin[i].position, ProjectileOrigin[i].rotation);

            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet> ();
            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;
            // 3 is the fallback when TargetMask is neither team name; TeamA bullets get 10 and
            // TeamB bullets 11.
            TempBullet.LayerIndex = 3;
            if (TempBullet.CollisionMask == "TeamA") {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB") {
                TempBullet.LayerIndex = 11;
            }
            Bullet.GetComponent<NPCProjectileBullet> ().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet> ().targetCollider = Bullet.GetComponent<NPCProjectileBullet> ().targetObject.GetComponent<Collider> ();
            // A bullet with rayshoot draws a ray from ChildThrowing to the target, deals damage to
            // TargetAI_B at once and returns to the pool after 0.5 s; its BulletDamage is still
            // set below.
            if (Bullet.GetComponent<rayshoot> () != null) {
                Bullet.GetComponent<rayshoot> ().AimPoint = NPC_Main.TargetAI_T.position;
                Bullet.GetComponent<rayshoot> ().StartPoint = NPC_Main.GetBehaviouType ().ChildThrowing.transform.position;
                Bullet.GetComponent<rayshoot> ().DrawRay ();
                NPC_Main.TargetAI_B.ReceiveDamage (NPC_Main.Damage);
                PoolManager.Pools["Projectiles"].Despawn (Bullet, 0.5f);
            }
            TempBullet.BulletDamage = DamageAmount;
            TempBullet = null;
        }
    }

    private void InstantiateSpark () {
        for (int i = 0; i < SparkOrigin.Length; i++) {
            Transform SparkOfBullet = PoolManager.Pools["Projectiles"]
                .Spawn (spark, SparkOrigin[i].position, SparkOrigin[i].rotation);
            // Each spark goes back to the pool after 0.05 s, so it is visible only briefly.
            PoolManager.Pools["Projectiles"].Despawn (SparkOfBullet, 0.05f);
        }

    }

    /// <summary>
    /// Lifts the aim in proportion to distance: with OriginOffset 3 and a target 30 units away, the
    /// look vector gains 6 units of height. The Slerp factor 250 * deltaTime is above 1 for any
    /// frame longer than 4 ms, and Quaternion.Slerp clamps it, so the origin usually turns fully to
    /// the aim.
    /// </summary>
    private void TargetOffset (Transform ProjectileStartingPoint) {
        Vector3 lookVector = NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position;

        rotation = Quaternion.LookRotation (lookVector + new Vector3 (0, OriginOffset * (NPC_Main.distanceToTarget / 15f), 0));
        ProjectileStartingPoint.rotation = Quaternion.Slerp (ProjectileStartingPoint.rotation, rotation, 250 * Time.deltaTime);
    }

    /// <summary>
    /// Both coroutines start together and wait the same delay, so bullet i and spark i come out at
    /// the same step; this method returns before the sequence ends.
    /// </summary>
    public void FireProjectileWeaponSequencial () {
        StartCoroutine (InstantiateSequencialBullet ());
        StartCoroutine (InstantiateSequencialSpark ());
    }

    private IEnumerator InstantiateSequencialBullet () {
        for (int i = 0; i < SequencialProjectileOrigin.Length; i++) {
            SequecnialTargetOffset (SequencialProjectileOrigin[i]);

            Bullet =
                PoolManager.Pools["Projectiles"]
                .Spawn (SequencialBulletPrefab, SequencialProjectileOrigin[i].position, SequencialProjectileOrigin[i].rotation);

            TempBullet = Bullet.gameObject.GetComponent<NPCProjectileBullet> ();
            TempBullet.CollisionMask = TargetMask;
            TempBullet.LayerMaskVal = LayerIndex;
            TempBullet.LayerIndex = 3;
            if (TempBullet.CollisionMask == "TeamA") {
                TempBullet.LayerIndex = 10;
            }
            else if (TempBullet.CollisionMask == "TeamB") {
                TempBullet.LayerIndex = 11;
            }
            Bullet.GetComponent<NPCProjectileBullet> ().targetObject = NPC_Main.TargetAI_T.gameObject;
            Bullet.GetComponent<NPCProjectileBullet> ().targetCollider = Bullet.GetComponent<NPCProjectileBullet> ().targetObject.GetComponent<Collider> ();
            TempBullet.BulletDamage = DamageAmount;
            TempBullet = null;

            // Each later shot re-aims at NPC_Main.TargetAI_T as it is then, not as it was when the
            // sequence began.
            yield return SequencialShootingDelayRoutine;
        }
    }

    private IEnumerator InstantiateSequencialSpark () {
        for (int i = 0; i < SequencialSparkOrigin.Length; i++) {
            Transform SparkOfBullet = PoolManager.Pools["Projectiles"]
                .Spawn (Sequencialspark, SequencialSparkOrigin[i].position, SequencialSparkOrigin[i].rotation);
            PoolManager.Pools["Projectiles"].Despawn (SparkOfBullet, 0.05f);

            yield return SequencialShootingDelayRoutine;
        }
    }

    /// <summary>
    /// Same aim lift as TargetOffset but scaled by SequencialOriginOffset; it also writes the
    /// shared rotation field.
    /// </summary>
    private void SequecnialTargetOffset (Transform ProjectileStartingPoint) {
        Vector3 lookVector = NPC_Main.TargetAI_T.position - ProjectileStartingPoint.position;
        rotation = Quaternion.LookRotation (lookVector + new Vector3 (0, SequencialOriginOffset * (NPC_Main.distanceToTarget / 15f), 0));
        ProjectileStartingPoint.rotation = Quaternion.Slerp (ProjectileStartingPoint.rotation, rotation, 250 * Time.deltaTime);
    }

    public enum GetLayers {
        MyTeam,
        EnemyTeam
    }
}
