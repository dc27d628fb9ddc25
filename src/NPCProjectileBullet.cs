using PathologicalGames;
using UnityEngine;

/// <summary>
/// A pooled bullet set up by NPCWeapon. It flies to targetObject and, when the target is still
/// alive on layer LayerIndex, hands it BulletDamage; then it goes back to the pool.
/// </summary>
public class NPCProjectileBullet : MonoBehaviour
{
  public float Speed = 40f;
  public string CollisionMask;
  public int LayerMaskVal;
  public int LayerIndex;
  public float BulletDamage;
  public GameObject targetObject;
  public Collider targetCollider;

  private void Update()
  {
    if (targetObject == null)
    {
      PoolManager.Pools["Projectiles"].Despawn(transform);
      return;
    }
    Vector3 aim = targetObject.transform.position;
    transform.position = Vector3.MoveTowards(transform.position, aim, Speed * Time.deltaTime);
    if ((aim - transform.position).sqrMagnitude < 0.01f)
    {
      Hit();
    }
  }

  /// <summary>
  /// Giants take ReceiveDamageGiant and flyers ReceiveDamageDragon; every other unit ReceiveDamage.
  /// </summary>
  private void Hit()
  {
    NPCBehaviour target = targetObject.GetComponent<NPCBehaviour>();
    if (target != null && targetObject.layer == LayerIndex)
    {
      NPCBehaviourType type = target.GetBehaviouType();
      if (type.Era == NPCEra.Giant)
      {
        target.ReceiveDamageGiant(BulletDamage);
      }
      else if (type.Type == NPCTypes.AirWithContinueFire || type.Type == NPCTypes.AirWithStaticFire)
      {
        target.ReceiveDamageDragon(BulletDamage);
      }
      else
      {
        target.ReceiveDamage(BulletDamage);
      }
    }
    PoolManager.Pools["Projectiles"].Despawn(transform);
  }
}
