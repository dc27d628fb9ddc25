// The host's part: starts a battle scene as the engine would, places the armies, presses Start
// Battle as the button does, steps frames until a result panel shows and prints what the screen
// shows. Options: --level N, --sandbox, --menu, --teamA and --teamB as "cell|character|upgrade;...".
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
  public static int Main(string[] args)
  {
    int level = 1;
    bool sandbox = false, menu = false;
    string armyA = "12|0|0;7|1|0;17|0|0", armyB = null;
    for (int i = 0; i < args.Length; i++)
    {
      switch (args[i])
      {
        case "--level": level = int.Parse(args[++i]); break;
        case "--sandbox": sandbox = true; break;
        case "--menu": menu = true; break;
        case "--teamA": armyA = args[++i]; break;
        case "--teamB": armyB = args[++i]; break;
        default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
      }
    }
    // The menu's units do not move, so its default armies shoot from where they stand.
    if (menu && armyA == "12|0|0;7|1|0;17|0|0") armyA = "12|0|0;7|0|0;17|0|0";
    if (armyB == null && (sandbox || menu)) armyB = menu ? "12|0|0;7|0|0" : "12|0|0;7|1|0";

    BattleScene scene = BattleScene.Build(level, sandbox, menu);
    NPCManager manager = scene.Manager;
    Console.WriteLine(menu ? "Main menu battle" : sandbox ? "Sandbox battle" : "Campaign level " + level);
    scene.Run(1);
    scene.PlaceArmy(NPCTeams.TeamA, armyA);
    if (armyB != null) scene.PlaceArmy(NPCTeams.TeamB, armyB);
    scene.Run(2);

    if (menu)
    {
      NPCBehaviour[] a = manager.TeamA_NPC.ConvertAll(n => n.AI).ToArray(), b = manager.TeamB_NPC.ConvertAll(n => n.AI).ToArray();
      for (int i = 0; i < a.Length && b.Length > 0; i++) Aim(a[i], b[i % b.Length]);
      for (int i = 0; i < b.Length && a.Length > 0; i++) Aim(b[i], a[i % a.Length]);
      Console.WriteLine("Team A: " + a.Length + " units, Team B: " + b.Length + " units");
      manager.StartBattleForMainMenu();
    }
    else
    {
      manager.StartBattle();
      if (!scene.Game.BattleStarted)
      {
        scene.Run(60);
        Console.WriteLine("Pop-up: " + manager.info.PopUp.GetComponentInChildren<Text>().text);
        return 0;
      }
      Console.WriteLine("Team A: " + manager.CurrentTeamA.text + " units, Team B: " + manager.CurrentTeamB.text + " units");
    }

    if (menu)
    {
      // The menu keeps no totals; it shows the fight until one side is gone.
      scene.RunUntil(() => manager.TeamACount == 0 || manager.TeamBCount == 0);
      Console.WriteLine("After " + (EngineHost.frameCount * Time.deltaTime).ToString("0.00") + " s: Team A " + manager.TeamACount + " left, Team B " + manager.TeamBCount + " left");
      return 0;
    }
    if (!scene.RunUntil(() => scene.ResultPanel != null))
    {
      Console.WriteLine("No result after " + EngineHost.frameCount + " frames");
      return 1;
    }
    GameObject panel = scene.ResultPanel;
    bool won = panel == manager.BattleCompleted;
    Console.WriteLine((won ? "Battle completed" : "Battle lost") + " after " + (EngineHost.frameCount * Time.deltaTime).ToString("0.00") + " s");
    if (sandbox) Console.WriteLine(manager.SandBoxWinText.text + ", gems: " + SaveData.Instance.Gems);
    foreach (string team in new[] { "TeamA", "TeamB" })
    {
      Console.WriteLine(team + ": total " + Figure(panel, "Total" + team) + ", killed " + Figure(panel, "Killed" + team) + ", dead " + Figure(panel, "Dead" + team));
    }
    if (!sandbox) Console.WriteLine("Next level: " + scene.Game.CurrentLevel);
    return 0;
  }

  private static void Aim(NPCBehaviour unit, NPCBehaviour target)
  {
    unit.TargetAI_B = target;
    unit.TargetAI_T = target.transform;
  }

  private static string Figure(GameObject panel, string name)
  {
    foreach (Text t in panel.GetComponentsInChildren<Text>())
    {
      if (t.name == name) return t.text;
    }
    return "?";
  }
}
