/*
 * Checks the sandbox result screen, the main-menu battle mode, attribute overwriting, the pop-up
 * and sliding panel, car wheel colliders and the manager's other public calls, each on a newly
 * built scene. Scenes come from Battle.Sandbox or BattleScene.Build, are stepped with Run or
 * RunUntil, and are checked through the manager's fields, UI texts and the saved gem count.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SandboxMenuAndPublicCallTests
{
  /// <summary>
  /// The three rows cover team A losing, team B losing, and both losing, which must show "DRAW".
  /// </summary>
  [Theory]
  [InlineData(false, true, "Soviet Wins")]
  [InlineData(true, false, "German Wins")]
  [InlineData(true, true, "DRAW")]
  public void SandboxNamesTheWinnerOrADrawAndGivesGems(bool teamALost, bool teamBLost, string shown)
  {
    BattleScene scene = Battle.Sandbox("12|0|0", "12|0|0");
    Assert.True(scene.Manager.GridB.activeSelf);
    Assert.Equal(1, scene.Manager.TeamBCount);
    scene.Manager.StartBattle();
    if (teamALost) scene.A(0).ReceiveDamage(1000);
    if (teamBLost) scene.B(0).ReceiveDamage(1000);
    // RunUntil gives up after 100 frames and returns false if no result panel ever appears.
    Assert.True(scene.RunUntil(() => scene.ResultPanel != null, 100));
    Assert.Same(scene.Manager.BattleCompleted, scene.ResultPanel);
    Assert.Equal(shown, scene.Manager.SandBoxWinText.text);
    Assert.True(SaveData.Instance.Gems >= 10);
    // The killed counter for team A reads "1" only in the rows where team B's unit died.
    Assert.Equal(teamBLost ? "1" : "0", scene.Manager.CompleteGameKilledTeamA.text);
    Assert.Equal(1, scene.Game.CurrentLevel);
  }

  [Fact]
  public void MenuUnitsSkipSetUpAndAttackTheTargetsTheyWereGiven()
  {
    BattleScene scene = BattleScene.Build(1, false, true);
    scene.Run(1);
    // Before anything is placed, ParentA has no children and team B is empty.
    Assert.Equal(0, scene.Manager.ParentA.transform.childCount);
    Assert.Equal(0, scene.Manager.TeamBCount);
    NPCBehaviour a = scene.Place(NPCTeams.TeamA, 12, BattleScene.Rifleman, 0);
    NPCBehaviour near = scene.Place(NPCTeams.TeamB, 12, BattleScene.Rifleman, 0);
    NPCBehaviour given = scene.Place(NPCTeams.TeamB, 14, BattleScene.Rifleman, 0);
    // Both the behaviour and transform target fields must point to the same unit.
    a.TargetAI_B = given;
    a.TargetAI_T = given.transform;
    scene.Run(1);
    // Position is recorded before the menu battle starts, to prove the unit never moves.
    Vector3 standing = a.transform.position;
    scene.Manager.StartBattleForMainMenu();
    // The given target is hit within 200 frames while the nearer enemy keeps its 40 health and
    // stays Idle.
    Assert.True(scene.RunUntil(() => given.Health < 40, 200));
    Assert.Equal(40f, near.Health);
    Assert.Equal(NPCStates.Idle, near.State());
    Assert.Same(given, a.TargetAI_B);
    Assert.Equal(standing, a.transform.position);
  }

  [Fact]
  public void OverwriteAttributesCopiesTheSceneStatsButNotTheTeam()
  {
    BattleScene scene = BattleScene.Build(1, true);
    scene.Run(1);
    AttributesSetter setter = Object.Instantiate(scene.Meta.MetaData[BattleScene.Cavalry].Prefab).GetComponent<AttributesSetter>();
    setter.characterID = 9;
    setter.upgradeID = 2;
    setter.color = Color.blue;
    setter.Team = NPCTeams.TeamB;
    setter.att = new AttributesSetter.Attributes { MoveTorque = 7, Damage = 3, Health = 50, AttackRange = 16, AttackDelay = 1.5f };
    setter.OverwriteAttributes();
    NPCBehaviour b = setter.behaviour;
    // Compared in the order AttackRange, AttackDelay, Health, Damage, then MoveSpeed, which must
    // take the MoveTorque value 7.
    Assert.Equal(new[] { 16f, 1.5f, 50f, 3f, 7f }, new[] { b.AttackRange, b.AttackDelay, b.Health, b.Damage, setter.Move.MoveSpeed });
    Assert.Equal(9, b.CharacterId);
    Assert.Equal(2, b.UpgradeId);
    Assert.Equal(Color.blue, setter.Footer.color);
    // Although the setter's Team was set to TeamB, the behaviour stays on TeamA.
    Assert.Equal(NPCTeams.TeamA, b.Team);
  }

  [Fact]
  public void ThePopUpBouncesInShowsItsTextThenShrinksAndThePanelSlides()
  {
    BattleScene scene = BattleScene.Build(1, true);
    scene.Run(1);
    PopUpInfo info = scene.Manager.info;
    Transform popUp = info.PopUp.transform;
    // Shows the pop-up with its text at once, then animates its scale over the frames that follow.
    info.ScaleUp(2f);
    Assert.True(info.PopUp.activeSelf);
    Assert.Equal(info.Text, info.PopUp.GetComponentInChildren<Text>().text);
    scene.Run(10);
    // After 10 frames it is partway grown; after 55 it is full size, and after 155 it has shrunk
    // back to zero.
    Assert.InRange(popUp.localScale.x, 0.1f, 0.9f);
    scene.Run(45);
    Assert.Equal(Vector3.one, popUp.localScale);
    scene.Run(100);
    Assert.Equal(Vector3.zero, popUp.localScale);
    // Each slide ends at its anchor within 15 frames.
    scene.Manager.MoveIn();
    scene.Run(15);
    Assert.Equal(info.In.transform.position, info.MovingPanel.transform.position);
    scene.Manager.MoveOut();
    scene.Run(15);
    Assert.Equal(info.Out.transform.position, info.MovingPanel.transform.position);
  }

  [Fact]
  public void CarsGetWheelCollidersAndKeepTheirCentreOfMassAtCom()
  {
    BattleScene scene = Battle.Sandbox("12|8|0", "12|0|0");
    CarCreating car = scene.A(0).GetComponent<CarCreating>();
    // Each created collider must be the same instance stored in the matching collider field.
    car.CreateWheelColliders();
    Assert.Same(car.LeftFrontWheel.GetComponent<WheelCollider>(), car.LeftFrontWheelCollider);
    Assert.Same(car.RightFrontWheel.GetComponent<WheelCollider>(), car.RightFrontWheelCollider);
    Assert.Same(car.LeftRearWheel.GetComponent<WheelCollider>(), car.LeftRearWheelCollider);
    Assert.Same(car.RightRearWheel.GetComponent<WheelCollider>(), car.RightRearWheelCollider);
    scene.Run(1);
    // The centre of mass starts at (0, 0.3, 0) and follows com one frame after com moves.
    Assert.Equal(new Vector3(0, 0.3f, 0), car.rb.centerOfMass);
    car.com.localPosition = new Vector3(0.5f, 0, 1);
    scene.Run(1);
    Assert.Equal(new Vector3(0.5f, 0, 1), car.rb.centerOfMass);
  }

  [Fact]
  public void TheOtherPublicCallsDoWhatTheirCallersExpect()
  {
    BattleScene scene = Battle.Sandbox("12|1|0;7|1|0", "12|1|0");
    NPCManager m = scene.Manager;
    NPCBehaviour a = scene.A(0), second = scene.A(1), b = scene.B(0);
    Assert.Contains(m.GetRandomClip(), m.MeleeClips);

    // Removing the second unit leaves a single entry in both the NPC list and the state-machine
    // list, and it belongs to the first unit.
    m.RemoveFromNPCList(NPCTeams.TeamA, second, second.transform);
    Assert.Equal(1, m.TeamACount);
    Assert.Same(a, m.TeamA_NPC[0].AI);
    Assert.Same(a.GetStateMachine(), Assert.Single(m.TeamA_NPCManager));

    Transform north = new GameObject("North").transform;
    north.position = a.transform.position + new Vector3(0, 0, 10);
    // One call with speed 200 is enough to face the point straight ahead along +z.
    a.LookAtCustom(200, north);
    Assert.True(Vector3.Distance(Vector3.forward, a.transform.forward) < 1E-3f);

    a.TargetAI_B = b;
    a.TargetAI_T = b.transform;
    // With the target far away StrafeAir strafes at speed 3; with it one unit to the side, it
    // attacks.
    a.StrafeAir();
    Assert.Equal(NPCStates.Strafe, a.State());
    Assert.Equal(3f, a.GetNPCMovement().MoveSpeed);
    b.transform.position = a.transform.position + new Vector3(-1, 0, 0);
    a.StrafeAir();
    Assert.Equal(NPCStates.Attack, a.State());

    m.StartBattle();
    NPCStateManager machine = a.GetStateMachine();
    // False pauses the machine, so Idle holds for 20 frames; true resumes it and the state
    // changes.
    machine.PauseResumeStateMachine(false);
    machine.ChangeNPCState(NPCStates.Idle);
    scene.Run(20);
    Assert.Equal(NPCStates.Idle, a.State());
    machine.PauseResumeStateMachine(true);
    scene.Run(20);
    Assert.NotEqual(NPCStates.Idle, a.State());

    GameObject removed = b.gameObject;
    // The counts drop at once, but the object disappears only after a frame, because Unity defers
    // destruction to the end of the frame.
    b.RemoveNPC();
    Assert.Equal(0, m.TeamBCount);
    Assert.Empty(m.TeamB_NPCManager);
    scene.Run(1);
    Assert.True(removed == null);
  }
}
