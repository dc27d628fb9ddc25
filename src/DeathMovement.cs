using UnityEngine;

/// <summary>
/// Added to a corpse: sinks it into the ground, then destroys it.
/// </summary>
public class DeathMovement : MonoBehaviour
{
  public float SinkSpeed = 0.5f;
  public float LifeTime = 4f;

  private void Start()
  {
    Destroy(gameObject, LifeTime);
  }

  private void Update()
  {
    transform.position = transform.position + Vector3.down * SinkSpeed * Time.deltaTime;
  }
}
