// Replacement for the bl_Hud engine plug-in (not the plug-in itself): a HUD marker that only keeps
// the values it is given.
using System;
using UnityEngine;

public class bl_Hud : MonoBehaviour
{
  public bl_HudInfo HudInfo;
}

[Serializable]
public class bl_HudInfo
{
  public Transform m_Target;
  public int m_UpgradeNumber;
}
