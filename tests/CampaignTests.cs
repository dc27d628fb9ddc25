/*
 * Drives a unit-battle campaign through the stub engine: each test builds a level scene with
 * BattleScene.Build or a two-sided army with Battle.Sandbox, starts the battle and steps frames
 * with Run or RunUntil until a condition holds, then checks panels, counters, health, states and
 * components. Armies are strings of semicolon-separated entries of three numbers; the asserts show
 * the third picks the upgrade and the second the unit kind (0 fires RiflemanBullet, 1 fights in
 * melee, 2 is a giant, 3 fires RayBullet, 4 GunnerBullet, 5 KamikazeBullet). Frame counts turn
 * into game time through the stub's fixed 0.02 s deltaTime, so 100 frames are 2 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class CampaignTests
{
  [Fact]
  public void WonLevelShowsTheTotalsAndMovesToTheNextLevel()
  {
    BattleScene scene = BattleScene.Build(1);
    scene.Run(1);
    // Three TeamA units against level 1's two TeamB units, so the win panel later reads a total of
    // 3 for A and 2 for B.
    scene.PlaceArmy(NPCTeams.TeamA, "12|0|0;7|1|0;17|0|0");
    scene.Run(2);
    scene.Manager.StartBattle();
    // Asserting on RunUntil's result makes the test fail, instead of reading unset panels, when no
    // result panel ever appears.
    Assert.True(scene.RunUntil(() => scene.ResultPanel != null));
    NPCManager m = scene.Manager;
    Assert.Same(m.BattleCompleted, scene.ResultPanel);
    Assert.Equal("3", m.CompleteGameTotalTeamA.text);
    Assert.Equal("2", m.CompleteGameKilledTeamA.text);
    // Dead units are derived from survivors: with 3 placed and, say, 1 still alive, the panel must
    // read 2.
    Assert.Equal((3 - m.TeamACount).ToString(), m.CompleteGameDeadTeamA.text);
    Assert.Equal("2", m.CompleteGameTotalTeamB.text);
    Assert.Equal("2", m.CompleteGameDeadTeamB.text);
    // A win moves CurrentLevel from 1 to 2 and clears the battle flag.
    Assert.Equal(2, scene.Game.CurrentLevel);
    Assert.False(scene.Game.BattleStarted);
    Assert.True(m.camm.activeSelf);
    Assert.Empty(EngineHost.Errors);
  }

  [Fact]
  public void LostLevelShowsTheFailPanelAndKeepsTheLevel()
  {
    BattleScene scene = BattleScene.Build(2);
    scene.Run(1);
    // One TeamA unit against level 2's three TeamB units (TeamBCount is 3 in the set-up test
    // below).
    scene.PlaceArmy(NPCTeams.TeamA, "12|1|0");
    scene.Run(2);
    // Taken before the fight because this unit dies; the follow camera must stop at its last
    // position plus the camera's Offset.
    Transform last = scene.A(0).transform;
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.ResultPanel != null));
    NPCManager m = scene.Manager;
    Assert.Same(m.BattleLoose, scene.ResultPanel);
    Assert.False(m.BattleCompleted.activeSelf);
    Assert.Equal("1", m.FailGameTotalTeamA.text);
    Assert.Equal("1", m.FailGameDeadTeamA.text);
    Assert.Equal("3", m.FailGameTotalTeamB.text);
    // Kills are again 3 minus the TeamB survivors.
    Assert.Equal((3 - m.TeamBCount).ToString(), m.FailGameKilledTeamA.text);
    // A loss leaves CurrentLevel at 2, the level the scene was built for.
    Assert.Equal(2, scene.Game.CurrentLevel);
    Assert.False(scene.Game.BattleStarted);
    ActionCamera follower = m.camm.GetComponentInChildren<ActionCamera>();
    Assert.Equal(last.position + follower.Offset, follower.transform.position);
  }

  [Fact]
  public void LevelSetUpBuildsHiddenGridsAndSpawnsTheLevelInTeamBColour()
  {
    BattleScene scene = BattleScene.Build(2);
    scene.Run(2);
    Transform levelGrid = scene.LevelSetup.GridB;
    // A 5 by 5 grid gives 25 cells; cell 12 sits in the middle, index 2 on both axes, at (-14, 0,
    // 0).
    Assert.Equal(25, levelGrid.childCount);
    // Cell materials alternate, GridA2 at cell 0 and GridA1 at cell 1.
    Assert.Equal("GridA2", levelGrid.GetChild(0).GetComponent<MeshRenderer>().material.name);
    Assert.Equal("GridA1", levelGrid.GetChild(1).GetComponent<MeshRenderer>().material.name);
    Assert.Equal(new Vector3(-14, 0, 0), levelGrid.GetChild(12).position);
    // The TeamA placement grid gets 25 cells too, and every cell of both grids starts hidden.
    Assert.Equal(25, scene.Manager.ParentA.transform.childCount);
    for (int i = 0; i < 25; i++)
    {
      Assert.False(levelGrid.GetChild(i).gameObject.activeSelf);
      Assert.False(scene.Manager.ParentA.transform.GetChild(i).gameObject.activeSelf);
    }
    Assert.False(scene.Manager.GridB.activeSelf);
    Assert.Equal(3, scene.Manager.TeamBCount);
    NPCBehaviour giant = scene.B(1);
    Assert.Equal(BattleScene.Giant, giant.CharacterId);
    Assert.Equal(NPCTeams.TeamB, giant.Team);
    // The TeamB giant stands on level cell 12, two units above that cell's (-14, 0, 0), with a red
    // footer as the TeamB colour.
    Assert.Equal(new Vector3(-14, 2, 0), giant.transform.position);
    Assert.Equal(Color.red, giant.GetComponent<AttributesSetter>().Footer.color);
  }

  [Fact]
  public void GridsKeepTheirColumnsWhenColumnsAreSpacedOtherThanRows()
  {
    BattleScene scene = BattleScene.Build(2);
    // Columns and rows are spaced differently (2 against 3) on both managers, so a swapped axis
    // would show up in the positions.
    scene.Manager.CellOffsetZ = 3;
    GameObject holder = new GameObject("WideLevelManager");
    // The holder stays inactive while its fields are filled because the stub's AddComponent sends
    // Awake at once to a component on an active object; this way Awake runs at SetActive(true)
    // with Rows, Columns and offsets already set.
    holder.SetActive(false);
    LevelManager levels = holder.AddComponent<LevelManager>();
    levels.ParentB = new GameObject("WideGrid");
    levels.Cell = scene.LevelSetup.Cell;
    levels.Rows = levels.Columns = 5;
    levels.CellOffset = 2;
    levels.CellOffsetZ = 3;
    holder.SetActive(true);
    scene.Run(1);
    Assert.Equal(25, levels.ParentB.transform.childCount);
    // Cell 24 is the last of a 5 by 5 grid, index 4 on both axes: 4 × CellOffset 2 = 8 on x and 4
    // × CellOffsetZ 3 = 12 on z.
    Assert.Equal(new Vector3(8, 0, 12), levels.ParentB.transform.GetChild(24).localPosition);
    Assert.Equal(25, scene.Manager.ParentA.transform.childCount);
  }

  [Fact]
  public void UnitSetUpTakesTheMetaStatsTeamLayerUpgradeMeshAndFacing()
  {
    // TeamA gets upgrade 1 and TeamB upgrade 2; the third field decides which Levels entry exists
    // and the HUD's m_UpgradeNumber.
    BattleScene scene = Battle.Sandbox("12|0|1", "12|0|2");
    NPCBehaviour a = scene.A(0), b = scene.B(0);
    // TeamA units sit on layer 10 and TeamB units on 11, and each weapon's mask names the other
    // team.
    Assert.Equal(10, a.gameObject.layer);
    Assert.Equal(11, b.gameObject.layer);
    Assert.Equal(40 * 1.25f * 2.5f, a.Health);
    Assert.Equal(20 * 1.25f, a.Damage);
    Assert.Equal(225f, a.AttackRange);
    Assert.Equal(5f, a.GetNPCMovement().MoveSpeed);
    Assert.True(a.Levels[0] == null && a.Levels[2] == null);
    Assert.True(a.Levels[1].activeSelf);
    Assert.True(b.Levels[2] != null && b.Levels[1] == null);
    Assert.Equal("TeamB", a.GetComponent<NPCWeapon>().TargetMask);
    Assert.Equal("TeamA", b.GetComponent<NPCWeapon>().TargetMask);
    // The two sides face opposite ways, 270 and 90 degrees about y, compared to three decimal
    // places.
    Assert.Equal(270f, a.transform.eulerAngles.y, 3);
    Assert.Equal(90f, b.transform.eulerAngles.y, 3);
    Assert.Same(a.transform, a.GetComponent<bl_Hud>().HudInfo.m_Target);
    Assert.Equal(1, a.GetComponent<bl_Hud>().HudInfo.m_UpgradeNumber);
    // The manager's lists hold this unit and its state machine at index 0, the order of placement.
    Assert.Same(a, scene.Manager.TeamA_NPC[0].AI);
    Assert.Same(a.GetStateMachine(), scene.Manager.TeamA_NPCManager[0]);
  }

  [Fact]
  public void AntiInfantryUnitsTakeTheirRangeFromTheirMesh()
  {
    BattleScene scene = BattleScene.Build(1, true);
    scene.Run(1);
    NPCBehaviour unit = scene.Place(NPCTeams.TeamA, 12, BattleScene.Rifleman, 0);
    unit.GetComponent<NPCWeapon>().Weapon = NPCWeapons.AntiInfantry;
    unit.Offset = 4;
    scene.Run(1);
    // The range is read after the following Run, so it reflects the Offset of 4 set above: 1.5 × 4
    // = 6.
    Assert.Equal(1.5f * 4, unit.AttackRange);
    Assert.Equal(unit.AttackDelay, unit.AttackTime);
  }

  [Fact]
  public void StartBattleWithAnEmptySideOnlyShowsThePopUp()
  {
    // With TeamB empty, StartBattle only shows the pop-up: the battle flag stays off, normal
    // gameplay keeps playing and even after 20 frames no unit plays Idle.
    BattleScene scene = Battle.Sandbox("12|0|0", "");
    scene.Manager.StartBattle();
    scene.Run(20);
    PopUpInfo info = scene.Manager.info;
    Assert.True(info.PopUp.activeSelf);
    Assert.Equal(info.Text, info.PopUp.GetComponentInChildren<Text>().text);
    Assert.False(scene.Game.BattleStarted);
    Assert.True(scene.Manager.NormalGameplay.isPlaying);
    Assert.False(scene.A(0).IsAnimating("Idle"));
  }

  [Fact]
  public void StartBattleWakesEveryUnitAndSwitchesToTheFight()
  {
    // Two TeamA units against one TeamB unit give the totals 2 and 1 and the counter text "2".
    BattleScene scene = Battle.Sandbox("12|0|0;7|0|0", "12|1|0");
    NPCManager m = scene.Manager;
    m.StartBattle();
    Assert.True(scene.Game.BattleStarted);
    Assert.False(scene.Game.isPlacing);
    Assert.False(m.NormalGameplay.isPlaying);
    Assert.True(m.FightGameplay.isPlaying);
    Assert.False(m.GridA.activeSelf || m.GridB.activeSelf || m.HudSystem.activeSelf);
    Assert.True(m.Pause.activeSelf);
    Assert.False(m.Reference.BattlePanel.activeSelf);
    // The placement camera is switched off and its canvas group hidden and made non-interactive,
    // while the moving camera takes over.
    Assert.False(m.Cam.enabled);
    Assert.True(m.CamMove.enabled);
    Assert.Equal(0f, m.Cam.Group.alpha);
    Assert.False(m.Cam.Group.interactable || m.Cam.Group.blocksRaycasts);
    Assert.Equal(2, m.TeamATotal);
    Assert.Equal(1, m.TeamBTotal);
    Assert.Equal("2", m.CurrentTeamA.text);
    // Colliders are off right after StartBattle; one frame later both sides play Idle.
    Assert.False(scene.A(0).GetComponent<BoxCollider>().enabled);
    scene.Run(1);
    Assert.True(scene.A(0).IsAnimating("Idle") && scene.B(0).IsAnimating("Idle"));
  }

  [Fact]
  public void MeleeUnitsSearchChaseAndStrikeTheNearestEnemy()
  {
    BattleScene scene = Battle.Sandbox("12|1|0", "22|1|0;12|1|0");
    NPCBehaviour a = scene.A(0), near = scene.B(0), far = scene.B(1);
    scene.Manager.StartBattle();
    // Watch records the attacker's states until the first hit lands; Passes checks that Idle,
    // Search, Chase and Attack all occur in that order, and the failure message lists every state
    // seen.
    List<NPCStates> seen = scene.Watch(a, () => near.Health < 150);
    Assert.True(seen.Passes(NPCStates.Idle, NPCStates.Search, NPCStates.Chase, NPCStates.Attack), string.Join(" ", seen));
    Assert.Same(near, a.TargetAI_B);
    // One melee blow takes 150 to 125, while the other enemy stays at 150.
    Assert.Equal(125f, near.Health);
    Assert.Equal(150f, far.Health);
    // The blow lands from at most 2.01 apart, so the chase closed the gap first.
    Assert.True(Vector3.Distance(a.transform.position, near.transform.position) <= 2.01f);
  }

  [Fact]
  public void GiantsAnimateFasterAndShakeTheCameraAfterEachBlow()
  {
    BattleScene scene = Battle.Sandbox("12|2|0", "12|1|0");
    NPCBehaviour giant = scene.A(0), target = scene.B(0);
    scene.Manager.StartBattle();
    // A giant's animator runs at twice normal speed as soon as the battle starts.
    Assert.Equal(2f, giant.GetAnimator().Anim.speed);
    Transform cam = scene.Manager.CamMove.transform;
    Vector3 rest = cam.localPosition;
    Assert.True(scene.RunUntil(() => target.Health < 150));
    // One giant blow takes 60 off 150.
    Assert.Equal(90f, target.Health);
    // The shake must move the camera within 30 frames and bring it back within 20 more; "back"
    // uses the stub's Vector3 equality, a squared distance under 1E-10.
    Assert.True(scene.RunUntil(() => cam.localPosition != rest, 30));
    Assert.True(scene.RunUntil(() => cam.localPosition == rest, 20));
  }

  [Fact]
  public void RangedUnitsShootPooledBulletsAtTheirTarget()
  {
    BattleScene scene = Battle.Sandbox("12|0|0", "12|1|0");
    NPCBehaviour target = scene.B(0);
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.Spawned("RiflemanBullet").Count > 0));
    NPCProjectileBullet bullet = scene.Spawned("RiflemanBullet")[0].GetComponent<NPCProjectileBullet>();
    // The bullet targets TeamB's layer 11, so its mask is 1 << 11 = 2048.
    Assert.Equal(11, bullet.LayerIndex);
    Assert.Equal(1 << 11, bullet.LayerMaskVal);
    Assert.Same(target.gameObject, bullet.targetObject);
    Assert.Equal(20f, bullet.BulletDamage);
    Assert.True(scene.RunUntil(() => target.Health < 150));
    // A 20-damage bullet leaves 150 − 20 = 130, and the bullet is deactivated for the pool rather
    // than destroyed.
    Assert.Equal(130f, target.Health);
    Assert.False(bullet.gameObject.activeSelf);
  }

  [Fact]
  public void ABulletHurtsOnlyALiveTargetOnItsLayer()
  {
    BattleScene scene = Battle.Sandbox("12|1|0", "12|1|0;7|1|0");
    NPCBehaviour target = scene.B(0), dead = scene.B(1);
    GameObject prefab = scene.Meta.MetaData[BattleScene.Rifleman].Prefab.GetComponent<NPCWeapon>().BulletPrefab;
    // The same prefab is spawned once on TeamA's layer 10 and once on TeamB's layer 11, each with
    // 30 damage; both vanish after a frame, but health ends at 150 − 30 = 120, so only the
    // layer-11 shot hurt.
    foreach (int layer in new[] { 10, 11 })
    {
      NPCProjectileBullet bullet = scene.Pool.Spawn(prefab, target.transform.position, Quaternion.identity).GetComponent<NPCProjectileBullet>();
      bullet.targetObject = target.gameObject;
      bullet.LayerIndex = layer;
      bullet.BulletDamage = 30;
      scene.Run(1);
      Assert.False(bullet.gameObject.activeSelf);
    }
    Assert.Equal(120f, target.Health);
    // Only one RiflemanBullet was ever made: the deactivated first bullet was reused for the
    // second spawn.
    Assert.Single(scene.Spawned("RiflemanBullet"));
    scene.Manager.StartBattle();
    // The unit is killed after the battle starts; a bullet aimed at the corpse must then only
    // disappear, with no error logged.
    dead.ReceiveDamage(1000);
    scene.Run(1);
    NPCProjectileBullet late = scene.Pool.Spawn(prefab, dead.transform.position, Quaternion.identity).GetComponent<NPCProjectileBullet>();
    late.targetObject = dead.gameObject;
    late.LayerIndex = 11;
    scene.Run(1);
    Assert.False(late.gameObject.activeSelf);
    Assert.Empty(EngineHost.Errors);
  }

  [Fact]
  public void RayShotBulletsDamageAtOnceAndDrawTheirRay()
  {
    BattleScene scene = Battle.Sandbox("12|3|0", "12|1|0");
    NPCBehaviour sniper = scene.A(0), target = scene.B(0);
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.Spawned("RayBullet").Count > 0));
    // A ray shot hurts in the same frame it appears: 150 − 40 = 110.
    Assert.Equal(110f, target.Health);
    LineRenderer line = scene.Spawned("RayBullet")[0].GetComponent<LineRenderer>();
    // The ray runs from the sniper's throwing point to within 0.5 of the target and is hidden once
    // 26 more frames, 0.52 s, have passed.
    Assert.Equal(sniper.GetBehaviouType().ChildThrowing.transform.position, line.GetPosition(0));
    Assert.True(Vector3.Distance(target.transform.position, line.GetPosition(1)) < 0.5f);
    scene.Run(26);
    Assert.False(line.gameObject.activeSelf);
  }

  [Fact]
  public void SequentialWeaponsFireOneBarrelAfterAnother()
  {
    BattleScene scene = Battle.Sandbox("12|4|0", "12|1|0");
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.Spawned("GunnerBullet").Count > 0));
    int first = EngineHost.frameCount;
    Assert.True(scene.RunUntil(() => scene.Spawned("GunnerBullet").Count == 3, 20));
    // The third bullet comes 10 frames, 0.2 s, after the first.
    Assert.Equal(10, EngineHost.frameCount - first);
  }

  [Fact]
  public void AKamikazeDiesWithItsOneShot()
  {
    BattleScene scene = Battle.Sandbox("12|5|0", "12|1|0");
    NPCBehaviour kamikaze = scene.A(0);
    scene.Manager.StartBattle();
    Assert.True(scene.RunUntil(() => scene.Spawned("KamikazeBullet").Count > 0));
    // The kamikaze is already Dead once its bullet exists, and one frame later it has left the
    // team list.
    Assert.Equal(NPCStates.Dead, kamikaze.State());
    scene.Run(1);
    Assert.Empty(scene.Manager.TeamA_NPC);
  }

  [Fact]
  public void DamageLowersHealthUntilTheUnitIsDead()
  {
    // Kinds 1, 2 and 7 each take damage through their own call.
    BattleScene scene = Battle.Sandbox("12|1|0;7|2|0;17|7|0", "12|1|0");
    NPCBehaviour sword = scene.A(0), giant = scene.A(1), chopper = scene.A(2);
    sword.ReceiveDamage(30);
    // 30 damage takes 150 to 120, plays Damage and spawns one Blood effect.
    Assert.Equal(120f, sword.Health);
    Assert.True(sword.IsAnimating("Damage"));
    Assert.Single(scene.Spawned("Blood"));
    giant.ReceiveDamageGiant(30);
    // The giant's call takes 500 to 470 without the Damage animation.
    Assert.Equal(470f, giant.Health);
    Assert.False(giant.IsAnimating("Damage"));
    chopper.ReceiveDamageDragon(30);
    Assert.Equal(120f, chopper.Health);
    // The kind-7 call leaves 120 and spawns Sparks instead of Blood.
    Assert.Single(scene.Spawned("Sparks"));
    sword.ReceiveDamage(500);
    // Overkill clamps Health at 0 and sets the Dead state.
    Assert.Equal(0f, sword.Health);
    Assert.Equal(NPCStates.Dead, sword.State());
  }

  [Fact]
  public void EachDeathTypeLeavesItsRemainsAndStripsTheUnit()
  {
    // Four TeamA kinds (0, 1, 2 and 3) die at once to 1000 damage each after the battle starts.
    BattleScene scene = Battle.Sandbox("12|0|0;7|1|0;17|2|0;2|3|0", "22|0|0");
    scene.Manager.StartBattle();
    GameObject[] units = new GameObject[4];
    // The turret is fetched before the deaths because it is detached from its unit afterwards.
    Transform turret = scene.A(3).GetBehaviouType().ChildThrowing.transform;
    for (int i = 0; i < 4; i++)
    {
      units[i] = scene.A(i).gameObject;
      scene.A(i).ReceiveDamage(1000);
    }
    scene.Run(1);
    Assert.Empty(scene.Manager.TeamA_NPC);
    Assert.Empty(scene.Manager.TeamA_NPCManager);
    Material teamA = scene.Meta.MetaData[0].TeamA;
    foreach (GameObject unit in units)
    {
      Assert.Null(unit.GetComponent<NPCBehaviour>());
      Assert.Null(unit.GetComponent<NPCWeapon>());
      // Every corpse loses its behaviour and weapon and gets (DEAD) appended to its name.
      Assert.EndsWith("(DEAD)", unit.name);
    }
    Assert.NotNull(units[0].GetComponent<DeathMovement>());

    MeshRenderer[] parts = Object.FindObjectsOfType<MeshRenderer>();
    MeshRenderer ragdoll = System.Array.Find(parts, r => r.name == "RagDoll(Clone)");
    // Kind 0 leaves a ragdoll in the TeamA material, while its helmet keeps its own material.
    Assert.Same(teamA, ragdoll.material);
    Assert.Equal("Helmet_Edit", System.Array.Find(parts, r => r.name == "Helmet_Edit").material.name);
    // Kind 1 keeps its body but with every renderer switched off.
    Assert.All(units[1].GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
    Assert.False(units[1].GetComponentInChildren<SkinnedMeshRenderer>().enabled);

    Assert.Same(teamA, System.Array.Find(parts, r => r.name == "GiantRemains(Clone)").material);
    Assert.NotNull(units[2].GetComponent<DeathMovement>());

    // Kind 3's turret is detached from the unit, thrown with velocity (0, 5, -5) under a constant
    // force, with its collider off.
    Assert.True(turret.parent == null);
    Assert.Equal(new Vector3(0, 5, -5), turret.GetComponent<Rigidbody>().velocity);
    Assert.NotNull(turret.GetComponent<ConstantForce>());
    Assert.False(turret.GetComponent<BoxCollider>().enabled);
    // After 100 frames, 2 s, kind 1 loses its state manager and collider; after 110 more, 4.2 s in
    // all, kinds 0 and 2 are destroyed while kind 1 stays.
    scene.Run(100);
    Assert.Null(units[1].GetComponent<NPCStateManager>());
    Assert.Null(units[1].GetComponent<BoxCollider>());
    scene.Run(110);
    // These null checks rely on the stub's Object equality, which treats a destroyed object as
    // equal to null.
    Assert.True(units[0] == null && units[2] == null && units[1] != null);
  }
}
