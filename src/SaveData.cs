/*
 * Holds the gem count; the first SaveData to wake becomes Instance, and later ones stay
 * unregistered.
 */
using UnityEngine;

/// <summary>
/// The player's progress.
/// </summary>
public class SaveData : MonoBehaviour
{
  public static SaveData Instance { get; private set; }

  public int Gems;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }
}
