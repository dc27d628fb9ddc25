// The host's part: builds in code the objects that the battle scene holds in the engine (managers,
// UI, grids, pool, cameras, the meta with one prefab per unit kind), places the armies as the
// spawner does, and steps the engine's frames. Prefabs live under an inactive "Prefabs" object.
using System;
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BattleScene
{
  /// <summary>
  /// Character ids index GameMeta.MetaData and the units array, so they must follow the order of
  /// the Unit calls in the constructor.
  /// </summary>
  public const int Rifleman = 0, Swordsman = 1, Giant = 2, Sniper = 3, Gunner = 4, Kamikaze = 5,
    Plane = 6, Chopper = 7, Car = 8, Cavalry = 9, Ship = 10;

  /// <summary>
  /// One array per campaign level, level N at index N-1 in LevelManager.Levels; entries hold three
  /// '|'-separated numbers like PlaceArmy's, whose first numbers all stay below 25, the cell count
  /// of a 5 by 5 grid.
  /// </summary>
  public static readonly string[][] Levels =
  {
    new[] { "12|0|0", "7|1|0" },
    new[] { "11|1|0", "12|2|0", "13|1|0" },
    new[] { "6|0|1", "12|4|0", "18|3|0", "2|5|0" },
    new[] { "7|6|0", "12|8|0", "17|9|0", "22|7|0" },
  };

  public GameManager Game;
  public NPCManager Manager;
  public LevelManager LevelSetup;
  public GameMeta Meta;
  public SpawnPool Pool;
  /// <summary>
  /// True makes Place use fixed field positions and write each unit's stats itself.
  /// </summary>
  public readonly bool Menu;
  private readonly Transform prefabs, teamA, teamB;
  /// <summary>
  /// Shared by every unit body, level model and prop body; the team materials are separate and go
  /// into the meta.
  /// </summary>
  private readonly Material uniform;

  public static BattleScene Build(int level = 1, bool sandbox = false, bool menu = false)
  {
    EngineHost.NewScene();
    return new BattleScene(level, sandbox, menu);
  }

  private BattleScene(int level, bool sandbox, bool menu)
  {
    Menu = menu;
    // The root stays inactive while components are added, so no Awake sees half-set fields;
    // activating it at the end of the constructor wakes them together and sets the singletons'
    // Instance.
    Transform root = Obj("Scene", null).transform;
    root.gameObject.SetActive(false);
    // A second root that stays inactive: templates under it never run or render, while copies
    // instantiated under an active parent do.
    prefabs = Obj("Prefabs", null).transform;
    prefabs.gameObject.SetActive(false);
    uniform = Mat("Uniform");

    Transform managers = Obj("GameManager", root).transform;
    Game = managers.gameObject.AddComponent<GameManager>();
    // GameManager advances the level only while it is below LevelManager.Levels.Length, which is
    // four with this table.
    Game.CurrentLevel = level;
    Game.Sandbox = sandbox;
    managers.gameObject.AddComponent<SaveData>();
    managers.gameObject.AddComponent<NPCSpawner>().Placing = NPCType.Type_1;
    // Place reads this colour through WritingScriptableObject.Instance, which is set only once the
    // root is active.
    managers.gameObject.AddComponent<WritingScriptableObject>().TeamB = Color.red;
    Meta = managers.gameObject.AddComponent<GameMeta>();
    Pool = Obj("PoolManager", root).AddComponent<SpawnPool>();
    // NPCProjectileBullet despawns through PoolManager.Pools["Projectiles"], so this name must
    // match that lookup.
    Pool.poolName = "Projectiles";
    teamA = Obj("TeamA", root).transform;
    teamB = Obj("TeamB", root).transform;

    // One cell template for both grid builders, which also share the two Team A materials made
    // next.
    GameObject cell = Obj("Cell", prefabs);
    cell.AddComponent<MeshRenderer>();
    Material m1 = Mat("GridA1"), m2 = Mat("GridA2");
    LevelSetup = Obj("LevelManager", root).AddComponent<LevelManager>();
    LevelSetup.DelimiterChars = new[] { '|' };
    // A separate object at the same spot as NPCManager's GridB.
    LevelSetup.ParentB = Obj("LevelGridB", root, new Vector3(-18, 0, -4));
    LevelSetup.GridB = LevelSetup.ParentB.transform;
    LevelSetup.ParentTeamB = teamB;
    LevelSetup.Levels = new LevelManager.TotalLevels[Levels.Length];
    for (int i = 0; i < Levels.Length; i++)
    {
      LevelSetup.Levels[i] = new LevelManager.TotalLevels { LevelNo = (i + 1).ToString(), Levels = Levels[i] };
    }
    // Place's menu formula also assumes five cells per row.
    LevelSetup.Rows = LevelSetup.Columns = 5;
    LevelSetup.CellOffset = LevelSetup.CellOffsetZ = 2;
    LevelSetup.Cell = cell;
    LevelSetup.TeamAM1 = m1;
    LevelSetup.TeamAM2 = m2;

    Manager = Obj("NPCManager", root).AddComponent<NPCManager>();
    NPCManager n = Manager;
    n.forMainMenu = menu;
    n.offsetPoint = Obj("OffsetPoint", prefabs);
    n.offsetPoint.AddComponent<DestroyObject>();
    n.Rows = n.Columns = 5;
    n.CellOffset = n.CellOffsetZ = 2;
    n.Cell = cell;
    n.TeamAM1 = m1;
    n.TeamAM2 = m2;
    n.TeamBM1 = Mat("GridB1");
    n.TeamBM2 = Mat("GridB2");
    // Outside the menu Place takes cell n as child n of ParentA or ParentB, so cells follow the
    // grid's child order and a number past the last child throws.
    n.GridA = n.ParentA = Obj("GridA", root, new Vector3(10, 0, -4));
    n.GridB = n.ParentB = Obj("GridB", root, new Vector3(-18, 0, -4));
    n.ParentA.layer = 10;
    n.ParentB.layer = 11;

    Transform ui = Obj("Canvas", root).transform;
    n.CurrentTeamA = Label(ui, "CurrentTeamA");
    n.CurrentTeamB = Label(ui, "CurrentTeamB");
    n.BattleCompleted = Obj("BattleCompleted", ui);
    // Both result panels use the same child names, so Program's Figure reads the numbers by name
    // from whichever panel shows.
    n.CompleteGameTotalTeamA = Label(n.BattleCompleted.transform, "TotalTeamA");
    n.CompleteGameKilledTeamA = Label(n.BattleCompleted.transform, "KilledTeamA");
    n.CompleteGameDeadTeamA = Label(n.BattleCompleted.transform, "DeadTeamA");
    n.CompleteGameTotalTeamB = Label(n.BattleCompleted.transform, "TotalTeamB");
    n.CompleteGameKilledTeamB = Label(n.BattleCompleted.transform, "KilledTeamB");
    n.CompleteGameDeadTeamB = Label(n.BattleCompleted.transform, "DeadTeamB");
    n.SandBoxWinText = Label(n.BattleCompleted.transform, "SandBoxWinText");
    n.BattleLoose = Obj("BattleLoose", ui);
    n.FailGameTotalTeamA = Label(n.BattleLoose.transform, "TotalTeamA");
    n.FailGameKilledTeamA = Label(n.BattleLoose.transform, "KilledTeamA");
    n.FailGameDeadTeamA = Label(n.BattleLoose.transform, "DeadTeamA");
    n.FailGameTotalTeamB = Label(n.BattleLoose.transform, "TotalTeamB");
    n.FailGameKilledTeamB = Label(n.BattleLoose.transform, "KilledTeamB");
    n.FailGameDeadTeamB = Label(n.BattleLoose.transform, "DeadTeamB");
    // Both must start hidden, since ResultPanel reads an active one as the outcome.
    n.BattleCompleted.SetActive(false);
    n.BattleLoose.SetActive(false);
    n.Pause = Obj("Pause", ui);
    n.Pause.SetActive(false);
    n.HudSystem = Obj("HudSystem", ui);
    n.Reference = Obj("Placing", ui).AddComponent<ActiveDeactiveBattleStarted>();
    n.Reference.BattlePanel = Obj("PlacingPanel", n.Reference.transform);
    // Program prints this pop-up's Message text when StartBattle leaves the battle unstarted.
    n.info.PopUp = new GameObject("PopUp", typeof(RectTransform));
    n.info.PopUp.transform.SetParent(ui, false);
    n.info.PopUp.transform.localScale = Vector3.zero;
    Label(n.info.PopUp.transform, "Message");
    n.info.PopUp.SetActive(false);
    n.info.Text = "Place units on both sides to start the battle";
    // MovingPanel and Out both start 300 below the canvas origin; In sits at the origin.
    n.info.MovingPanel = Obj("MovingPanel", ui, new Vector3(0, -300, 0));
    n.info.In = Obj("In", ui);
    n.info.Out = Obj("Out", ui, new Vector3(0, -300, 0));

    n.NormalGameplay = Obj("NormalGameplay", root).AddComponent<AudioSource>();
    n.NormalGameplay.Play();
    n.FightGameplay = Obj("FightGameplay", root).AddComponent<AudioSource>();
    n.MeleeClips = new[] { new AudioClip { name = "Clash1" }, new AudioClip { name = "Clash2" } };

    n.Cam = Obj("PlacementCamera", root).AddComponent<PlacementCamera>();
    n.Cam.Group = n.Cam.gameObject.AddComponent<CanvasGroup>();
    // Disabled, yet Unity still calls Awake on it once the root activates, so
    // CameraMovement.Instance is set.
    n.CamMove = Obj("BattleCamera", root, new Vector3(0, 20, -20)).AddComponent<CameraMovement>();
    n.CamMove.enabled = false;
    // Starts inactive, so ActionCamera neither wakes nor updates until camm is activated.
    n.camm = Obj("ActionCameraRig", root);
    Obj("ActionCamera", n.camm.transform).AddComponent<ActionCamera>();
    n.camm.SetActive(false);

    // Eleven slots, filled in the order of units below.
    Meta.MetaData = new GameMeta.CharacterMeta[11];
    Material a = Mat("TeamA"), b = Mat("TeamB");
    GameObject[] units =
    {
      Unit("Rifleman", NPCTypes.Ranged, NPCWeapons.PROJECTILE, DeadType.ByAnimation),
      Unit("Swordsman", NPCTypes.Melee, NPCWeapons.MELEE, DeadType.ByRagdoll),
      Unit("Giant", NPCTypes.Melee, NPCWeapons.MELEE, DeadType.ByReplacingObject, NPCEra.Giant),
      Unit("Sniper", NPCTypes.Ranged, NPCWeapons.PROJECTILE, DeadType.ByThrowingChild),
      Unit("Gunner", NPCTypes.Ranged, NPCWeapons.SEQUENCIAL, DeadType.ByAnimation),
      Unit("Kamikaze", NPCTypes.Ranged, NPCWeapons.PROJECTILE, DeadType.ByAnimation, NPCEra.Kamikaze),
      Unit("Plane", NPCTypes.AirWithContinueFire, NPCWeapons.PROJECTILE, DeadType.ByAnimation),
      Unit("Chopper", NPCTypes.AirWithStaticFire, NPCWeapons.PROJECTILE, DeadType.ByAnimation),
      Unit("Car", NPCTypes.Cars, NPCWeapons.PROJECTILE, DeadType.ByReplacingObject),
      Unit("Cavalry", NPCTypes.Cavalry, NPCWeapons.PROJECTILE, DeadType.ByAnimation),
      Unit("Ship", NPCTypes.Ships, NPCWeapons.PROJECTILE, DeadType.ByRagdoll),
    };
    // AttackRange is compared with squared distances: 225 reaches 15 units.
    float[,] stats =
    {
      // AttackRange, AttackDelay, Health, Damage, Speed
      { 225, 1, 40, 20, 5 }, { 4, 1, 60, 25, 6 }, { 9, 2, 200, 60, 3 }, { 900, 2, 30, 40, 4 },
      { 300, 2, 40, 10, 4 }, { 25, 0.5f, 20, 120, 8 }, { 400, 1, 40, 15, 10 }, { 300, 1, 60, 15, 6 },
      { 300, 1, 80, 15, 7 }, { 100, 1, 60, 20, 9 }, { 600, 1.5f, 150, 25, 2 },
    };
    // Upgrade u scales Health and Damage by 1 + 0.25u, other stats unchanged: the Giant's 200
    // health and 60 damage become 250 and 75, then 300 and 90.
    for (int i = 0; i < units.Length; i++)
    {
      GameMeta.CharacterMeta meta = new GameMeta.CharacterMeta { Prefab = units[i], TeamA = a, TeamB = b };
      // Upgrade ids run 0 to 2; in the menu GetCharacterMeta indexes Upgrades directly, so a
      // higher id throws.
      meta.Upgrades = new GameMeta.UpgradeMeta[3];
      for (int u = 0; u < 3; u++)
      {
        float up = 1 + u * 0.25f;
        meta.Upgrades[u] = new GameMeta.UpgradeMeta
        {
          CharacterAttributes = new GameMeta.Attributes
          {
            AttackRange = stats[i, 0], AttackDelay = stats[i, 1], Health = stats[i, 2] * up, Damage = stats[i, 3] * up, Speed = stats[i, 4]
          }
        };
      }
      Meta.MetaData[i] = meta;
    }
    // DressUnits edits the templates in place, so its settings reach every copy Place makes.
    DressUnits(units);
    root.gameObject.SetActive(true);
  }

  /// <summary> Gives each kind of unit what its state machine and death need. </summary>
  private void DressUnits(GameObject[] units)
  {
    NPCBehaviourType sniper = units[Sniper].GetComponent<NPCBehaviourType>();
    // The Sniper dies ByThrowingChild, so it gets a Turret child to throw.
    sniper.ChildThrowing = Obj("Turret", units[Sniper].transform, new Vector3(0, 1, 0));
    // Speed 0, so NPCProjectileBullet.Update never moves it; rayshoot.DrawRay gives its
    // LineRenderer two points.
    GameObject ray = Bullet("RayBullet", 0f);
    ray.AddComponent<LineRenderer>();
    ray.AddComponent<rayshoot>();
    units[Sniper].GetComponent<NPCWeapon>().BulletPrefab = ray;
    // Ragdolls go to the ByRagdoll units and replacements to the ByReplacingObject ones, matching
    // the DeadType each got in the constructor.
    units[Swordsman].GetComponent<NPCBehaviourType>().RagDoll = Prop("RagDoll", "Helmet_Edit");
    units[Giant].GetComponent<NPCBehaviourType>().DeadReplacement = Prop("GiantRemains", "Bones");
    units[Car].GetComponent<NPCBehaviourType>().DeadReplacement = Prop("Wreck", "Chassis");
    units[Ship].GetComponent<NPCBehaviourType>().RagDoll = Prop("Hulk", "Hull");

    // Unit gives bullets and origins only to PROJECTILE weapons, so the SEQUENCIAL Gunner gets
    // them here, its spark reusing Unit's MuzzleFlash.
    NPCWeapon gunner = units[Gunner].GetComponent<NPCWeapon>();
    gunner.SequencialBulletPrefab = Bullet("GunnerBullet", 40f);
    gunner.Sequencialspark = gunner.spark;
    gunner.SequencialShootingDelay = 0.1f;
    // Barrels at x 0, 0.2 and 0.4, each 1 up and 0.5 forward.
    gunner.SequencialProjectileOrigin = new Transform[3];
    for (int i = 0; i < 3; i++)
    {
      gunner.SequencialProjectileOrigin[i] = Obj("Barrel" + i, units[Gunner].transform, new Vector3(0.2f * i, 1, 0.5f)).transform;
    }
    // Sparks leave from the barrels, since both fields hold one array.
    gunner.SequencialSparkOrigin = gunner.SequencialProjectileOrigin;

    // Both flyers get a CapsuleCollider, StrafeRange 600 and a Body child as ChildThrowing; only
    // the Plane template then gets StayInAir.
    foreach (int flyer in new[] { Plane, Chopper })
    {
      units[flyer].AddComponent<CapsuleCollider>();
      units[flyer].GetComponent<NPCBehaviour>().StrafeRange = 600;
      units[flyer].GetComponent<NPCBehaviourType>().ChildThrowing = Obj("Body", units[flyer].transform);
    }
    units[Plane].GetComponent<NPCBehaviourType>().Tier = AirForceTier.StayInAir;

    // Takes the Rigidbody Unit added, a centre of mass 0.3 up and a wheel at each corner (±1, 0,
    // ±1).
    CarCreating car = units[Car].AddComponent<CarCreating>();
    car.rb = units[Car].GetComponent<Rigidbody>();
    car.com = Obj("CenterOfMass", units[Car].transform, new Vector3(0, 0.3f, 0)).transform;
    car.LeftFrontWheel = Obj("LeftFrontWheel", units[Car].transform, new Vector3(-1, 0, 1)).transform;
    car.RightFrontWheel = Obj("RightFrontWheel", units[Car].transform, new Vector3(1, 0, 1)).transform;
    car.LeftRearWheel = Obj("LeftRearWheel", units[Car].transform, new Vector3(-1, 0, -1)).transform;
    car.RightRearWheel = Obj("RightRearWheel", units[Car].transform, new Vector3(1, 0, -1)).transform;

    // The ship carries a plane that lands on its deck and takes off again.
    Transform ship = units[Ship].transform;
    // Copied after the flyer loop, so it has the collider, Body and StrafeRange; it never passes
    // through Place, hence AlreadyPlaced and characterID by hand, and Place later sets its Team
    // through the Ship's child AttributesSetters.
    GameObject plane = Instantiate(units[Plane], ship, new Vector3(0, 1, 0));
    plane.name = "Plane";
    plane.GetComponent<AttributesSetter>().AlreadyPlaced = true;
    plane.GetComponent<AttributesSetter>().characterID = Plane;
    NPCBehaviourType planeType = plane.GetComponent<NPCBehaviourType>();
    // Replaces the StayInAir the Plane template got.
    planeType.Tier = AirForceTier.PatrolingAttack;
    // Deck and the 3 by 3 by 3 Parking trigger sit at (0, 1, 0) on the ship, where the plane
    // starts.
    planeType.LandingPoint = Obj("Deck", ship, new Vector3(0, 1, 0)).transform;
    GameObject parking = Obj("Parking", ship, new Vector3(0, 1, 0));
    BoxCollider trigger = parking.AddComponent<BoxCollider>();
    trigger.isTrigger = true;
    trigger.size = new Vector3(3, 3, 3);
    PlaneParking park = parking.AddComponent<PlaneParking>();
    park.PlaneToPark = plane.transform;
    park.PlaneToParkBehaviour = plane.GetComponent<NPCBehaviour>();
    park.DelayBetweenNextFly = 1f;
  }

  /// <summary>
  /// NPCBehaviourType and NPCWeapon are read with GetComponent, not added, so the components added
  /// above must bring them or t and w are null.
  /// </summary>
  private GameObject Unit(string name, NPCTypes type, NPCWeapons weapon, DeadType dead, NPCEra era = NPCEra.EraI)
  {
    GameObject go = Obj(name, prefabs);
    AttributesSetter setter = go.AddComponent<AttributesSetter>();
    NPCBehaviour behaviour = go.AddComponent<NPCBehaviour>();
    go.AddComponent<NavMeshAgent>();
    go.AddComponent<NavMeshObstacle>();
    go.AddComponent<Rigidbody>();
    go.AddComponent<bl_Hud>();
    GameObject model = Obj("Model", go.transform);
    model.AddComponent<Animator>();
    behaviour.Rend = model.AddComponent<SkinnedMeshRenderer>();
    behaviour.Rend.material = uniform;
    // Bounds are set by hand to a 1 by 2 by 1.5 box around the origin.
    behaviour.Rend.bounds = new Bounds(Vector3.zero, new Vector3(1, 2, 1.5f));
    model.AddComponent<NPCMaterial>();
    // Three child models named "0" to "2", as many as each character's upgrades.
    behaviour.Levels = new GameObject[3];
    for (int i = 0; i < 3; i++)
    {
      behaviour.Levels[i] = Obj(i.ToString(), go.transform);
      behaviour.Levels[i].AddComponent<MeshRenderer>().material = uniform;
    }
    setter.Footer = Obj("Footer", go.transform).AddComponent<SpriteRenderer>();

    NPCBehaviourType t = go.GetComponent<NPCBehaviourType>();
    t.Type = type;
    t.Era = era;
    t.DeadEffect = dead;
    t.EffectPoint = Obj("EffectPoint", go.transform, new Vector3(0, 1, 0));
    t.BloodEffect = Obj("Blood", prefabs);
    t.DragonHitEffectParticle = Obj("Sparks", prefabs);
    t.Particle = Obj("Dust", prefabs);

    NPCWeapon w = go.GetComponent<NPCWeapon>();
    w.Weapon = weapon;
    w.AttackSound = new AudioClip { name = name + "Attack" };
    Transform muzzle = Obj("Muzzle", go.transform, new Vector3(0, 1, 0.5f)).transform;
    // Only PROJECTILE weapons get a bullet at speed 40 and the Muzzle as origin; MELEE units keep
    // none.
    if (weapon == NPCWeapons.PROJECTILE)
    {
      w.BulletPrefab = Bullet(name + "Bullet", 40f);
      w.ProjectileOrigin = new[] { muzzle };
      w.SparkOrigin = new[] { muzzle };
    }
    w.spark = Obj("MuzzleFlash", prefabs);
    return go;
  }

  private GameObject Bullet(string name, float speed)
  {
    GameObject bullet = Obj(name, prefabs);
    bullet.AddComponent<NPCProjectileBullet>().Speed = speed;
    return bullet;
  }

  private GameObject Prop(string name, string part)
  {
    GameObject prop = Obj(name, prefabs);
    prop.AddComponent<MeshRenderer>().material = uniform;
    Obj(part, prop.transform).AddComponent<MeshRenderer>().material = Mat(part);
    return prop;
  }

  /// <summary>
  /// The copy takes parent first, then local as its localPosition, replacing the one it came with.
  /// </summary>
  private static GameObject Instantiate(GameObject original, Transform parent, Vector3 local)
  {
    GameObject copy = Object.Instantiate(original, parent);
    copy.transform.localPosition = local;
    return copy;
  }

  /// <summary>
  /// With worldPositionStays false, local is the position relative to parent, or the world position
  /// when parent is null.
  /// </summary>
  private static GameObject Obj(string name, Transform parent, Vector3 local = default(Vector3))
  {
    GameObject go = new GameObject(name);
    go.transform.SetParent(parent, false);
    go.transform.localPosition = local;
    return go;
  }

  private static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

  private static Text Label(Transform parent, string name) { return Obj(name, parent).AddComponent<Text>(); }

  /// <summary>
  /// Places a unit as the spawner does: on a cell of its team's grid (in the menu, at that cell's
  /// place on the menu's field), with its stats from the meta or, in the menu, set in the scene.
  /// </summary>
  public NPCBehaviour Place(NPCTeams team, int cell, int character, int upgrade)
  {
    bool a = team == NPCTeams.TeamA;
    // In the menu x is ±(3 + cell / 5) and z is 2(cell % 5) − 4: Team A's cell 12 lands at (5, 2,
    // 0), Team B's cell 7 at (−4, 2, 0); elsewhere the unit starts 2 above the grid cell.
    Vector3 at = Menu
      ? new Vector3((a ? 1 : -1) * (3 + cell / 5), 2, 2 * (cell % 5) - 4)
      : (a ? Manager.ParentA : Manager.ParentB).transform.GetChild(cell).position + Vector3.up * 2;
    // Under an active team object the copy wakes during Instantiate, so Awake runs before the
    // fields below are set and Start after.
    GameObject unit = Object.Instantiate(Meta.MetaData[character].Prefab, at, Quaternion.identity, a ? teamA : teamB);
    AttributesSetter setter = unit.GetComponent<AttributesSetter>();
    setter.characterID = character;
    setter.upgradeID = upgrade;
    // Team B's colour is red as this scene sets it.
    setter.color = a ? Color.blue : WritingScriptableObject.Instance.TeamB;
    // This also reaches the plane a Ship carries.
    foreach (AttributesSetter s in unit.GetComponentsInChildren<AttributesSetter>())
    {
      s.Team = team;
    }
    NPCBehaviour behaviour = unit.GetComponent<NPCBehaviour>();
    if (Menu)
    {
      // Speed becomes MoveTorque: a Rifleman at upgrade 1 gets range 225, delay 1, health 50,
      // damage 25, torque 5.
      GameMeta.Attributes stats = GameMeta.GetCharacterMeta(character, upgrade).CharacterAttributes;
      setter.att = new AttributesSetter.Attributes
      {
        AttackRange = stats.AttackRange, AttackDelay = stats.AttackDelay, Health = stats.Health, Damage = stats.Damage, MoveTorque = stats.Speed
      };
      setter.OverwriteAttributes();
      behaviour.Team = team;
      behaviour.IsForMainMenu = true;
    }
    else
    {
      setter.AlreadyPlaced = true;
    }
    return behaviour;
  }

  /// <summary> Places an army given as "cell|character|upgrade;..."; returns the units. </summary>
  public NPCBehaviour[] PlaceArmy(NPCTeams team, string army)
  {
    // Empty entries are dropped, so "12|0|0;;7|1|0;" places two units; fewer than three numbers or
    // a non-number throws.
    string[] entries = army.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
    NPCBehaviour[] placed = new NPCBehaviour[entries.Length];
    for (int i = 0; i < entries.Length; i++)
    {
      string[] part = entries[i].Split('|');
      placed[i] = Place(team, int.Parse(part[0]), int.Parse(part[1]), int.Parse(part[2]));
    }
    return placed;
  }

  /// <summary> The result panel showing, or null. </summary>
  public GameObject ResultPanel
  {
    // A win is checked first; null while neither panel shows.
    get { return Manager.BattleCompleted.activeSelf ? Manager.BattleCompleted : Manager.BattleLoose.activeSelf ? Manager.BattleLoose : null; }
  }

  public void Run(int frames)
  {
    // Zero or a negative count steps nothing.
    for (int i = 0; i < frames; i++) EngineHost.Step();
  }

  /// <summary> Steps frames until done() holds; false if it does not within maxFrames. </summary>
  public bool RunUntil(Func<bool> done, int maxFrames = 30000)
  {
    // Checked before each step and once after the last, so an already true condition costs no
    // frame.
    for (int i = 0; i < maxFrames; i++)
    {
      if (done()) return true;
      EngineHost.Step();
    }
    return done();
  }
}
