/*
 * Sets up a four-wheeled rigidbody. CreateWheelColliders adds a WheelCollider to each wheel
 * transform and stores them in the collider fields. FixedUpdate keeps the rigidbody's center of
 * mass at the com marker.
 */
using UnityEngine;

public class CarCreating : MonoBehaviour
{
  #region Args
  public Rigidbody rb;
  public Transform com;

  [Header("Wheel Transform")]
  public Transform LeftFrontWheel;
  public Transform RightFrontWheel;
  public Transform LeftRearWheel;
  public Transform RightRearWheel;

  [Header("Wheel Collider")]
  public WheelCollider LeftFrontWheelCollider;
  public WheelCollider RightFrontWheelCollider;
  public WheelCollider LeftRearWheelCollider;
  public WheelCollider RightRearWheelCollider;
  #endregion

  /// <summary>
  /// Create wheel colliders for wheel transform
  /// </summary>
  public void CreateWheelColliders()
  {
    LeftFrontWheel.gameObject.AddComponent<WheelCollider>();
    RightFrontWheel.gameObject.AddComponent<WheelCollider>();
    LeftRearWheel.gameObject.AddComponent<WheelCollider>();
    RightRearWheel.gameObject.AddComponent<WheelCollider>();

    // If a wheel object already had a WheelCollider, GetComponent may return that older one rather
    // than the one just added.
    LeftFrontWheelCollider = LeftFrontWheel.gameObject.GetComponent<WheelCollider>();
    RightFrontWheelCollider = RightFrontWheel.gameObject.GetComponent<WheelCollider>();
    LeftRearWheelCollider = LeftRearWheel.gameObject.GetComponent<WheelCollider>();
    RightRearWheelCollider = RightRearWheel.gameObject.GetComponent<WheelCollider>();
  }

  private void FixedUpdate()
  {
    // centerOfMass is in local space, so the marker's world position is converted first; repeating
    // it each physics step lets the center follow com if it moves.
    rb.centerOfMass = transform.InverseTransformPoint(com.position);
  }

}
