/*
 * Holds an NPC's behaviour together with its Transform.
 */
using UnityEngine;

[System.Serializable]
public class NPCs
{
  public NPCBehaviour AI;
  public Transform AITransform;

  public NPCs(NPCBehaviour ai, Transform t)
  {
    AI = ai;
    AITransform = t;
  }
}
