using UnityEngine;

/// <summary>
/// Shared settings written once for the game: the team colours.
/// </summary>
public class WritingScriptableObject : MonoBehaviour
{
  public static WritingScriptableObject Instance { get; private set; }

  public Color TeamB;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }
}
