using System;
using UnityEngine;

/// <summary>
/// Game data for every character: its prefab, its team materials and the attributes of each
/// upgrade.
/// </summary>
public class GameMeta : MonoBehaviour
{
  public static GameMeta Instance { get; private set; }

  /// <summary> Indexed by character id. </summary>
  public CharacterMeta[] MetaData;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }

  public static CharacterMeta[] GetMetaList()
  {
    return Instance.MetaData;
  }

  public static UpgradeMeta GetCharacterMeta(int characterId, int upgradeId)
  {
    return Instance.MetaData[characterId].Upgrades[upgradeId];
  }

  [Serializable]
  public class CharacterMeta
  {
    public GameObject Prefab;
    public Material TeamA;
    public Material TeamB;
    /// <summary> Indexed by upgrade id. </summary>
    public UpgradeMeta[] Upgrades;
  }

  [Serializable]
  public class UpgradeMeta
  {
    public Attributes CharacterAttributes;
  }

  [Serializable]
  public class Attributes
  {
    public float AttackRange;
    public float AttackDelay;
    public float Health;
    public float Damage;
    public float Speed;
  }
}
