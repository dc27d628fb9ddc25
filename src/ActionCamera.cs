using UnityEngine;

/// <summary>
/// Follows the target it is given, keeping Offset from it.
/// </summary>
public class ActionCamera : MonoBehaviour
{
  public Vector3 Offset = new Vector3(0, 3, -6);
  private Transform target;

  public void SetTarget(Transform Target)
  {
    target = Target;
  }

  private void Update()
  {
    if (target != null)
    {
      transform.position = target.position + Offset;
    }
  }
}
