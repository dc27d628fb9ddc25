/*
 * Plays Animator states by name; Init must find the child Animator before UpdateAnimator does
 * anything, and ChangeSpeed assumes it was found.
 */
using UnityEngine;

public class NPCAnimator : MonoBehaviour
{
  public Animator Anim;
  //Animator States
  [Header("Animator States")]
  public string IdleState = "Idle";
  public string ChaseState = "Chase";
  public string StrafeState = "Walk";
  public string AttackState = "Attack";
  public string AttackState1 = "Attack2";
  public string DamageState = "Damage";
  public string DeathState = "Death";

  public void Init()
  {
    Anim = GetComponentInChildren<Animator>();
  }

  public void UpdateAnimator(string CurrentState)
  {
    if (Anim != null)
    {
      // Damage and Death are matched as literal strings, not via the state fields. They fire as
      // triggers, while other states play only when layer 0 isn't already in them.
      if (CurrentState.Equals("Damage"))
        Anim.SetTrigger("Damage");
      else if (CurrentState.Equals("Death"))
        Anim.SetTrigger("Death");
      else if (!Anim.GetCurrentAnimatorStateInfo(0).IsName(CurrentState))
        Anim.Play(CurrentState);
    }
  }

  public void ChangeSpeed(float speed)
  {
    Anim.speed = speed;
  }

}
