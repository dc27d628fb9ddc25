/*
 * Drives sandbox battles through Battle.Sandbox and checks the state sequences and side effects of
 * planes, choppers, cars, cavalry, a sinking ship and bullet hits. Each test builds a scene, may
 * move or damage units, calls StartBattle, then records states with scene.Watch until a predicate
 * holds and advances frames with scene.Run before asserting. The recorded states are passed to
 * Passes with the expected order, and the joined list is the failure message, so a wrong order
 * prints the whole trace.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlyerTests
{
  [Fact]
  public void PlanesThatStayInAirStrafeAttackRetreatForwardAndSearchAgain()
  {
    BattleScene scene = Battle.Sandbox("12|6|0", "2|1|0");
    NPCBehaviour plane = scene.A(0);
    NPCBehaviourType type = plane.GetBehaviouType();
    // Both sides stand away from the origin, where a retreat point must still lie one offset from the unit.
    plane.transform.position += new Vector3(0, 0, 30);
    scene.B(0).transform.position += new Vector3(0, 0, 30);
    scene.Manager.StartBattle();
    // Watch keeps stepping the scene and returns every state the plane went through until it
    // reaches Retreat.
    List<NPCStates> seen = scene.Watch(plane, () => plane.State() == NPCStates.Retreat);
    Assert.True(seen.Passes(NPCStates.FlyUp, NPCStates.Idle, NPCStates.Search, NPCStates.Chase, NPCStates.Strafe, NPCStates.Attack), string.Join(" ", seen));
    // One more frame after entering Retreat, before the retreat point is read.
    scene.Run(1);
    Transform point = type.RetreatPoint;
    // The point must have no parent, so it stays where it was placed while the plane moves on.
    Assert.True(point != null && point.parent == null);
    // The retreat point must sit one offset from the plane, give or take 1; with an offset of 20
    // the distance must fall between 19 and 21.
    Assert.InRange(Vector3.Distance(point.position, plane.transform.position), type.RetreatPointOffset - 1, type.RetreatPointOffset + 1);
    Assert.True(type.InAir);
    scene.Watch(plane, () => plane.State() == NPCStates.Search);
    scene.Run(1);
    // Unity's overloaded == reports destroyed objects as null, so this checks that the point was
    // destroyed once the plane searched again, not just unassigned.
    Assert.True(point == null && type.RetreatPoint == null);
  }

  /// <summary>
  /// The second row looks up the parking on team B's first unit instead of team A's.
  /// </summary>
  [Theory]
  [InlineData("12|10|0", "2|1|0", false)]
  [InlineData("24|1|0", "0|10|0", true)]
  public void PatrollingPlanesLandOnTheirShipAndTakeOffAgain(string teamA, string teamB, bool shipOfTeamB)
  {
    BattleScene scene = Battle.Sandbox(teamA, teamB);
    PlaneParking parking = (shipOfTeamB ? scene.B(0) : scene.A(0)).GetComponentInChildren<PlaneParking>();
    NPCBehaviour plane = parking.PlaneToParkBehaviour;
    Transform deck = plane.GetBehaviouType().LandingPoint;
    scene.Manager.StartBattle();
    List<NPCStates> seen = scene.Watch(plane, () => plane.State() == NPCStates.FlyDown);
    Assert.True(seen.Passes(NPCStates.FlyUp, NPCStates.Search, NPCStates.Chase, NPCStates.Attack, NPCStates.Retreat, NPCStates.FlyDown), string.Join(" ", seen));
    // Landing begins within 0.3 units of the deck's LandingPoint.
    Assert.True(Vector3.Distance(deck.position, plane.transform.position) < 0.3f);
    scene.Run(1);
    // One frame after FlyDown the plane is already counted as grounded.
    Assert.False(plane.GetBehaviouType().InAir);
    scene.Watch(plane, () => plane.State() == NPCStates.FlyUp);
    // Take-off starts from the same deck spot, so the plane stayed parked in between.
    Assert.True(Vector3.Distance(deck.position, plane.transform.position) < 0.3f);
  }

  [Fact]
  public void ChoppersFlyUpFightOnTheGroundAndFallWhenShotDown()
  {
    BattleScene scene = Battle.Sandbox("12|7|0", "2|1|0");
    NPCBehaviour chopper = scene.A(0);
    GameObject body = chopper.GetBehaviouType().ChildThrowing;
    GameObject unit = chopper.gameObject;
    scene.Manager.StartBattle();
    List<NPCStates> seen = scene.Watch(chopper, () => chopper.State() == NPCStates.Attack);
    Assert.True(seen.Passes(NPCStates.FlyUp, NPCStates.Idle, NPCStates.Search, NPCStates.Chase, NPCStates.Attack), string.Join(" ", seen));
    // Enough damage to bring the chopper down.
    chopper.ReceiveDamageDragon(1000);
    scene.Run(60);
    Assert.True(body.transform.parent == null);
    // The detached body is thrown with exactly this velocity.
    Assert.Equal(new Vector3(0, 5, -5), body.GetComponent<Rigidbody>().velocity);
    Assert.Null(unit.GetComponent<CapsuleCollider>());
    Assert.Empty(scene.Manager.TeamA_NPC);
    // Equal first and last index means "(DEAD)" appears at most once in the name.
    Assert.Equal(unit.name.IndexOf("(DEAD)"), unit.name.LastIndexOf("(DEAD)"));
    Assert.Equal(10, SaveData.Instance.Gems);
  }

  [Theory]
  [InlineData(BattleScene.Car)]
  [InlineData(BattleScene.Cavalry)]
  public void CarsAndCavalryAttackRetreatToAPointAndSearchAgain(int kind)
  {
    // The unit kind is spliced into team A's descriptor, so both rows run the same scenario with a
    // different unit.
    BattleScene scene = Battle.Sandbox("12|" + kind + "|0", "2|1|0");
    NPCBehaviour unit = scene.A(0);
    unit.transform.position += new Vector3(0, 0, 30);
    scene.B(0).transform.position += new Vector3(0, 0, 30);
    scene.Manager.StartBattle();
    List<NPCStates> seen = scene.Watch(unit, () => unit.State() == NPCStates.Retreat);
    Assert.True(seen.Passes(NPCStates.Idle, NPCStates.Search, NPCStates.Chase, NPCStates.Attack, NPCStates.Retreat), string.Join(" ", seen));
    scene.Run(1);
    Transform point = unit.GetBehaviouType().RetreatPoint;
    Assert.True(point != null && point.parent == null);
    float offset = unit.GetBehaviouType().RetreatPointOffset;
    Assert.InRange(Vector3.Distance(point.position, unit.transform.position), offset - 1, offset + 1);
    scene.Watch(unit, () => unit.State() == NPCStates.Search);
    scene.Run(1);
    // Destroyed once the unit is back in Search; Unity's == treats it as null.
    Assert.True(point == null);
  }

  [Fact]
  public void WhenAShipSinksItsPlanesStayInTheAir()
  {
    BattleScene scene = Battle.Sandbox("12|10|0", "2|1|0");
    NPCBehaviour ship = scene.A(0);
    NPCBehaviour plane = ship.GetComponentInChildren<PlaneParking>().PlaneToParkBehaviour;
    scene.Manager.StartBattle();
    scene.Run(1);
    // After one frame the ship lists its own plane as its only parked plane.
    Assert.Equal(new List<NPCBehaviour> { plane }, ship.PlaneStoppingPoint);
    ship.ReceiveDamage(1000);
    scene.Run(1);
    // Losing the ship switches the plane to the StayInAir tier, so it keeps flying instead of
    // landing.
    Assert.Equal(AirForceTier.StayInAir, plane.GetBehaviouType().Tier);
    // Only the plane is left on team A.
    Assert.Single(scene.Manager.TeamA_NPC);
    scene.Watch(plane, () => plane.State() == NPCStates.Retreat);
    scene.Run(1);
    Assert.True(plane.GetBehaviouType().RetreatPoint != null);
  }

  [Fact]
  public void BulletsHandGiantsAndFlyersTheirOwnDamage()
  {
    BattleScene scene = Battle.Sandbox("12|1|0", "12|2|0;7|7|0;17|1|0");
    NPCBehaviour giant = scene.B(0), chopper = scene.B(1), soldier = scene.B(2);
    GameObject prefab = scene.Meta.MetaData[BattleScene.Rifleman].Prefab.GetComponent<NPCWeapon>().BulletPrefab;
    // Each target gets its own 10-damage bullet, spawned on top of it and run for one frame.
    foreach (NPCBehaviour target in new[] { giant, chopper, soldier })
    {
      NPCProjectileBullet bullet = scene.Pool.Spawn(prefab, target.transform.position, Quaternion.identity).GetComponent<NPCProjectileBullet>();
      bullet.targetObject = target.gameObject;
      bullet.LayerIndex = 11;
      bullet.BulletDamage = 10;
      scene.Run(1);
    }
    // The giant loses exactly 10 and plays no Damage animation, while the chopper shows one Sparks
    // effect and the soldier plays Damage.
    Assert.Equal(490f, giant.Health);
    Assert.False(giant.IsAnimating("Damage"));
    Assert.Equal(140f, chopper.Health);
    Assert.Single(scene.Spawned("Sparks"));
    Assert.Equal(140f, soldier.Health);
    Assert.True(soldier.IsAnimating("Damage"));
  }
}
