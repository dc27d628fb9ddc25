using UnityEngine;

/// <summary>
/// Looks up the parent behaviour and the skinned mesh renderer, but keeps neither beyond Init
/// except the behaviour.
/// </summary>
public class NPCMaterial : MonoBehaviour
{
    private NPCBehaviour NPC_Main;

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    public void Init()
    {
        NPC_Main = GetComponentInParent<NPCBehaviour>();
        SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
    }
}
