/// <summary>
/// Enumerations the battle code switches on: BattleScene gives each unit prefab a kind, era, weapon
/// and way of dying from them, and NPCProjectileBullet picks its damage call by era and kind.
/// </summary>
public enum NPCTeams
{
  TeamA,
  TeamB
}

public enum NPCTypes
{
  Melee,
  Ranged,
  AirWithContinueFire,
  AirWithStaticFire,
  Cars,
  Ships,
  Cavalry
}

public enum NPCEra
{
  EraI,
  EraII,
  EraIII,
  Giant,
  Kamikaze
}

public enum AirForceTier
{
  PatrolingAttack,
  StayInAir
}

public enum DeadType
{
  ByAnimation,
  ByRagdoll,
  ByReplacingObject,
  ByThrowingChild
}

public enum NPCStates
{
  Idle,
  Search,
  Chase,
  Strafe,
  Attack,
  Dead,
  Retreat,
  FlyUp,
  FlyDown
}

public enum NPCWeapons
{
  MELEE,
  PROJECTILE,
  SEQUENCIAL,
  AntiInfantry
}

public enum NPCType
{
  Type_1
}
