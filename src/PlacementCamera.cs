using UnityEngine;

/// <summary>
/// The camera used while placing units; Group is the placing UI that fades out with it.
/// </summary>
public class PlacementCamera : MonoBehaviour
{
  public CanvasGroup Group;
}
