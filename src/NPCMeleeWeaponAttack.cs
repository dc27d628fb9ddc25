using UnityEngine;

/// <summary>
/// Marks the melee weapon in a unit's children.
/// </summary>
public class NPCMeleeWeaponAttack : MonoBehaviour
{
}
