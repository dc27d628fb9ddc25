// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: game objects
// hold components, wake them (Awake) when they are active in the hierarchy, and find them by type.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public sealed class GameObject : Object
  {
    [NonSerialized] internal readonly List<Component> components = new List<Component>();
    [NonSerialized] internal bool activeSelfField = true;
    public Transform transform { get; private set; }
    public int layer;
    /// <summary>
    /// A plain field here that accepts any string, whereas Unity's tag setter throws for a tag that
    /// is not defined in the project.
    /// </summary>
    public string tag = "Untagged";

    public GameObject() : this("New Game Object") { }

    public GameObject(string name, params Type[] types) : this(name, Array.IndexOf(types, typeof(RectTransform)) >= 0)
    {
      foreach (Type t in types)
      {
        if (GetComponent(t) == null) AddComponent(t);
      }
    }

    internal GameObject(string name, bool rect)
    {
      this.name = name;
      transform = rect ? new RectTransform() : new Transform();
      transform.gameObject = this;
      components.Add(transform);
      EngineHost.Register(this);
    }

    public GameObject gameObject { get { return this; } }
    public bool activeSelf { get { return activeSelfField; } }
    public bool activeInHierarchy
    {
      get { return !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
      if (activeSelfField == value) return;
      activeSelfField = value;
      if (value) WakeUp();
      else EngineHost.StopInactiveCoroutines();
    }

    /// <summary> Awake for every component not yet awake in the active part of this hierarchy. </summary>
    internal void WakeUp()
    {
      if (!activeInHierarchy) return;
      foreach (Component c in components.ToArray())
      {
        MonoBehaviour mb = c as MonoBehaviour;
        if (mb != null && !mb.awoken)
        {
          mb.awoken = true;
          EngineHost.SendMessage(mb, "Awake");
        }
      }
      for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.WakeUp();
    }

    internal Component Attach(Type t)
    {
      Component c = (Component)Activator.CreateInstance(t, true);
      c.gameObject = this;
      FillDefaults(c);
      components.Add(c);
      return c;
    }

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    public Component AddComponent(Type t)
    {
      foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
      {
        foreach (Type needed in r.types)
        {
          if (GetComponent(needed) == null) AddComponent(needed);
        }
      }
      Component c = Attach(t);
      MonoBehaviour mb = c as MonoBehaviour;
      if (mb != null && activeInHierarchy)
      {
        mb.awoken = true;
        EngineHost.SendMessage(mb, "Awake");
      }
      return c;
    }

    public Component GetComponent(Type t)
    {
      foreach (Component c in components)
      {
        if (!c.destroyed && t.IsInstanceOfType(c)) return c;
      }
      return null;
    }

    public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

    public T GetComponentInChildren<T>()
    {
      List<T> found = new List<T>();
      GetComponentsInChildren(found);
      return found.Count > 0 ? found[0] : default(T);
    }

    public T[] GetComponentsInChildren<T>()
    {
      List<T> found = new List<T>();
      GetComponentsInChildren(found);
      return found.ToArray();
    }

    public void GetComponentsInChildren<T>(List<T> results)
    {
      results.Clear();
      Collect(results);
    }

    private void Collect<T>(List<T> results)
    {
      if (!activeInHierarchy) return;
      foreach (Component c in components)
      {
        if (!c.destroyed && c is T) results.Add((T)(object)c);
      }
      for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.Collect(results);
    }

    /// <summary>
    /// Walks up through inactive parents as well, while Unity's GetComponentInParent by default
    /// returns only components on active objects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
      for (Transform t = transform; t != null; t = t.parent)
      {
        T found = t.gameObject.GetComponent<T>();
        if (found != null) return found;
      }
      return default(T);
    }

    internal override void DestroyNow()
    {
      if (destroyed) return;
      for (int i = transform.childCount - 1; i >= 0; i--) transform.GetChild(i).gameObject.DestroyNow();
      foreach (Component c in components.ToArray()) c.DestroyNow();
      transform.SetParent(null, false);
      base.DestroyNow();
    }
  }
}
