/*
 * Copies combat and movement stats onto the NPCBehaviour and NPCMovement on the same object. Awake
 * caches both components, so Start and OverwriteAttributes need Awake to have run first. Start
 * applies stats from GameMeta for characterID and upgradeID, but only when AlreadyPlaced is set.
 * OverwriteAttributes instead copies them from the att struct, which a caller fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class AttributesSetter : MonoBehaviour
{
  public NPCTeams Team;
  public int characterID;
  public int upgradeID;
  public Attributes att;
  public NPCBehaviour behaviour;
  public NPCMovement Move;
  public bool AlreadyPlaced = false;
  public Color color;
  public SpriteRenderer Footer;

  private void Awake()
  {
    behaviour = GetComponent<NPCBehaviour>();
    Move = GetComponent<NPCMovement>();
  }

  // Use this for initialization
  void Start()
  {
    if (AlreadyPlaced)
    {
      behaviour.AttackRange = GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.AttackRange;
      behaviour.AttackDelay = GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.AttackDelay;
      // Health becomes base plus 1.5 times base, so 2.5 times base: a base of 100 gives 250.
      behaviour.Health = GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.Health + GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.Health * 1.5f;
      behaviour.Damage = GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.Damage;
      Move.MoveSpeed = GameMeta.GetCharacterMeta(characterID, upgradeID).CharacterAttributes.Speed;
      behaviour.CharacterId = characterID;
      behaviour.UpgradeId = upgradeID;
      // Team is set only on this path, since OverwriteAttributes leaves behaviour.Team as it was.
      behaviour.Team = Team;
      Footer.color = color;
    }
  }

  public void OverwriteAttributes()
  {
    behaviour.AttackRange = att.AttackRange;
    behaviour.AttackDelay = att.AttackDelay;
    behaviour.Health = att.Health;
    behaviour.Damage = att.Damage;
    // The struct's MoveTorque value is what becomes the movement speed.
    Move.MoveSpeed = att.MoveTorque;
    behaviour.CharacterId = characterID;
    behaviour.UpgradeId = upgradeID;
    Footer.color = color;
  }

  public struct Attributes
  {
    public float MoveTorque;
    public float Damage;
    public float Health;
    public float AttackRange;
    public float AttackDelay;
    public float StarfeRange;
  }
}
