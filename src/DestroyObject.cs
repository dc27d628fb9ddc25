/*
 * Lets an object remove itself; Unity's Destroy takes effect after the current update.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
  public void DestroyItself()
  {
    Destroy(gameObject);
  }
}
