using UnityEngine;

/// <summary>
/// Shows the placing panel before the battle and hides it once the battle starts.
/// </summary>
public class ActiveDeactiveBattleStarted : MonoBehaviour
{
  public GameObject BattlePanel;

  public void HideBattlePanel(bool hide)
  {
    BattlePanel.SetActive(!hide);
  }
}
