using System.Collections;
using UnityEngine;

/// <summary>
/// The battle camera; CameraShake jolts it briefly and puts it back where it was.
/// </summary>
public class CameraMovement : MonoBehaviour
{
  public static CameraMovement Instance { get; private set; }

  public float ShakeTime = 0.3f;
  public float ShakeAmount = 0.5f;

  private void Awake()
  {
    if (Instance == null)
    {
      Instance = this;
    }
  }

  public void CameraShake()
  {
    StartCoroutine(Shake());
  }

  private IEnumerator Shake()
  {
    Vector3 rest = transform.localPosition;
    for (float t = 0; t < ShakeTime; t += Time.deltaTime)
    {
      transform.localPosition = rest + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * ShakeAmount;
      yield return null;
    }
    transform.localPosition = rest;
  }
}
