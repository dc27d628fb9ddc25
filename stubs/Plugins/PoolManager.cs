// Replacement for the PathologicalGames PoolManager engine plug-in (not the plug-in itself): a
// SpawnPool registers itself under its poolName when it wakes; Spawn reuses an inactive instance
// of the prefab or clones a new one under the pool; Despawn deactivates an instance for reuse.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
  public static class PoolManager
  {
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
  }

  public class SpawnPool : MonoBehaviour
  {
    public string poolName;
    private readonly List<KeyValuePair<GameObject, Transform>> instances = new List<KeyValuePair<GameObject, Transform>>();

    private void Awake()
    {
      PoolManager.Pools[poolName] = this;
    }

    public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
      foreach (KeyValuePair<GameObject, Transform> item in instances)
      {
        if (item.Key == prefab && item.Value != null && !item.Value.gameObject.activeSelf)
        {
          item.Value.position = pos;
          item.Value.rotation = rot;
          item.Value.gameObject.SetActive(true);
          return item.Value;
        }
      }
      Transform inst = Instantiate(prefab, pos, rot, transform).transform;
      instances.Add(new KeyValuePair<GameObject, Transform>(prefab, inst));
      return inst;
    }

    public void Despawn(Transform instance)
    {
      instance.gameObject.SetActive(false);
    }

    public void Despawn(Transform instance, float seconds)
    {
      StartCoroutine(DespawnAfter(instance, seconds));
    }

    private IEnumerator DespawnAfter(Transform instance, float seconds)
    {
      yield return new WaitForSeconds(seconds);
      Despawn(instance);
    }
  }
}
