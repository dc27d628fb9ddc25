// Stand-in for the game engine's UI and event API (UnityEngine.UI, UnityEngine.Events), not the
// engine itself: a text keeps its string; an event calls its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
  public class Text : MonoBehaviour
  {
    public string text;
  }
}

namespace UnityEngine.Events
{
  public delegate void UnityAction();

  [Serializable]
  public class UnityEvent
  {
    [NonSerialized] private readonly List<UnityAction> listeners = new List<UnityAction>();

    public void AddListener(UnityAction call) { listeners.Add(call); }
    public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
  }
}
