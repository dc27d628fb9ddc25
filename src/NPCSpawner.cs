using UnityEngine;

/// <summary>
/// Places the player's units on the grid; Placing is the kind of unit being placed.
/// </summary>
public class NPCSpawner : MonoBehaviour
{
  public static NPCSpawner Instance { get; private set; }

  public NPCType Placing;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }
}
