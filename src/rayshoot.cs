using UnityEngine;

/// <summary>
/// Draws the line of a ray-shot bullet from StartPoint to AimPoint.
/// </summary>
public class rayshoot : MonoBehaviour
{
  public Vector3 StartPoint;
  public Vector3 AimPoint;

  public void DrawRay()
  {
    LineRenderer line = GetComponent<LineRenderer>();
    line.positionCount = 2;
    line.SetPosition(0, StartPoint);
    line.SetPosition(1, AimPoint);
  }
}
