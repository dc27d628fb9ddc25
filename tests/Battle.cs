using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Starts the example's scene for a test and watches what its units do. </summary>
public static class Battle
{
  /// <summary> A sandbox scene with both armies placed and started up, the battle not yet begun. </summary>
  public static BattleScene Sandbox(string teamA, string teamB)
  {
    UnityEngine.Random.InitState(1);
    BattleScene scene = BattleScene.Build(1, true);
    scene.Run(1);
    scene.PlaceArmy(NPCTeams.TeamA, teamA);
    scene.PlaceArmy(NPCTeams.TeamB, teamB);
    scene.Run(2);
    return scene;
  }

  public static NPCBehaviour A(this BattleScene scene, int i) { return scene.Manager.TeamA_NPC[i].AI; }

  public static NPCBehaviour B(this BattleScene scene, int i) { return scene.Manager.TeamB_NPC[i].AI; }

  public static NPCStates State(this NPCBehaviour unit) { return unit.GetComponent<NPCStateManager>().State; }

  /// <summary> The states the unit goes through, each change once, until done() holds or it dies. </summary>
  public static List<NPCStates> Watch(this BattleScene scene, NPCBehaviour unit, Func<bool> done, int maxFrames = 5000)
  {
    NPCStateManager states = unit.GetComponent<NPCStateManager>();
    List<NPCStates> seen = new List<NPCStates> { states.State };
    for (int i = 0; i < maxFrames && states != null && !done(); i++)
    {
      EngineHost.Step();
      if (states != null && states.State != seen[seen.Count - 1]) seen.Add(states.State);
    }
    return seen;
  }

  /// <summary> True when the states hold the expected ones in that order. </summary>
  public static bool Passes(this List<NPCStates> seen, params NPCStates[] expected)
  {
    int next = 0;
    foreach (NPCStates s in seen)
    {
      if (next < expected.Length && s == expected[next]) next++;
    }
    return next == expected.Length;
  }

  public static bool IsAnimating(this NPCBehaviour unit, string state)
  {
    return unit.GetAnimator().Anim.GetCurrentAnimatorStateInfo(0).IsName(state);
  }

  public static List<Transform> Spawned(this BattleScene scene, string prefab)
  {
    List<Transform> found = new List<Transform>();
    for (int i = 0; i < scene.Pool.transform.childCount; i++)
    {
      if (scene.Pool.transform.GetChild(i).name == prefab + "(Clone)") found.Add(scene.Pool.transform.GetChild(i));
    }
    return found;
  }
}
