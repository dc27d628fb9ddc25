using UnityEngine;

/// <summary>
/// Keeps the game's state across the battle: the level being played, the mode and whether a fight
/// is running.
/// </summary>
public class GameManager : MonoBehaviour
{
  public static GameManager Instance { get; private set; }

  /// <summary> Counts from 1; level 1 is LevelManager.Levels[0]. </summary>
  public int CurrentLevel = 1;
  public bool BattleStarted;
  public bool Sandbox;
  public bool isPlacing;
  public GameObject Prefab_to_Instantiate;
  public GameMeta.CharacterMeta MetaOfPlayer;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }

  /// <summary>
  /// Ends the battle as won; outside sandbox the next level becomes current while there is one.
  /// </summary>
  public void TaskComplete()
  {
    BattleStarted = false;
    if (!Sandbox && CurrentLevel < LevelManager.Instance.Levels.Length)
    {
      CurrentLevel++;
    }
  }

  /// <summary>
  /// Ends the battle as lost; the current level stays.
  /// </summary>
  public void GameLoose(int reason)
  {
    BattleStarted = false;
  }
}
