// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: components,
// behaviours and scripts. Script messages are found by name; coroutines and Invoke run on the
// stand-in's frame loop (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Component : Object
  {
    [NonSerialized] private GameObject owner;

    public GameObject gameObject { get { return owner; } internal set { owner = value; } }
    public Transform transform { get { return owner.transform; } }
    public override string name { get { return owner.name; } set { owner.name = value; } }
    public string tag { get { return owner.tag; } set { owner.tag = value; } }

    public T GetComponent<T>() { return owner.GetComponent<T>(); }
    public Component GetComponent(Type t) { return owner.GetComponent(t); }
    public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    public void GetComponentsInChildren<T>(List<T> results) { owner.GetComponentsInChildren(results); }
    public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

    internal override void DestroyNow()
    {
      owner.components.Remove(this);
      base.DestroyNow();
    }
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    [NonSerialized] internal bool awoken;
    [NonSerialized] internal bool started;

    public static void print(object message) { Console.WriteLine(message); }

    public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }

    public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

    public void Invoke(string methodName, float time) { EngineHost.Invoke(this, methodName, time); }

    internal override void DestroyNow()
    {
      EngineHost.StopCoroutines(this);
      base.DestroyNow();
    }
  }

  public class YieldInstruction { }

  public sealed class Coroutine : YieldInstruction
  {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal float resumeAt;
    internal int resumeFrame;
  }

  public class WaitForSeconds : YieldInstruction
  {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public class WaitForSecondsRealtime : WaitForSeconds
  {
    public WaitForSecondsRealtime(float time) : base(time) { }
  }
}
