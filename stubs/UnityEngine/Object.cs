// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: the base of
// every engine object. Destroyed objects compare equal to null; Instantiate clones a GameObject
// with its children and its components' serialized fields, as the engine's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
  public class Object
  {
    private static int nextId;
    [NonSerialized] private int id = ++nextId;
    [NonSerialized] internal bool destroyed;
    private string objectName = "";

    public virtual string name { get { return objectName; } set { objectName = value; } }

    public int GetInstanceID() { return id; }

    public static bool operator ==(Object a, Object b)
    {
      bool aNull = (object)a == null || a.destroyed;
      bool bNull = (object)b == null || b.destroyed;
      if (aNull || bNull) return aNull && bNull;
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) { return !(a == b); }

    public static implicit operator bool(Object o) { return o != null; }

    public override bool Equals(object other)
    {
      if (other != null && !(other is Object)) return false;
      return this == (Object)other;
    }

    public override int GetHashCode() { return id; }

    /// <summary>
    /// Gives the bare name, whereas Unity's ToString appends the type in parentheses, as in "Cube
    /// (UnityEngine.GameObject)".
    /// </summary>
    public override string ToString() { return name; }

    /// <summary> The live components of that type on active objects. </summary>
    public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.Find<T>().ToArray(); }

    public static void Destroy(Object obj) { Destroy(obj, 0f); }

    public static void Destroy(Object obj, float t)
    {
      if (obj != null) EngineHost.ScheduleDestroy(obj, t);
    }

    public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }

    internal virtual void DestroyNow() { destroyed = true; }

    public static T Instantiate<T>(T original) where T : Object
    {
      return Clone(original, null, false, Vector3.zero, Quaternion.identity);
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
      return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
      return Clone(original, null, true, position, rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
      return Clone(original, parent, true, position, rotation);
    }

    private static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
    {
      GameObject source = original as GameObject ?? (original as Component).gameObject;
      Dictionary<Object, Object> map = new Dictionary<Object, Object>();
      GameObject copy = CloneShell(source, map);
      foreach (KeyValuePair<Object, Object> pair in map)
      {
        if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
      }
      copy.name = source.name + "(Clone)";
      copy.transform.SetParent(parent, placed);
      if (placed)
      {
        copy.transform.position = position;
        copy.transform.rotation = rotation;
      }
      copy.WakeUp();
      return (T)map[original];
    }

    private static GameObject CloneShell(GameObject source, Dictionary<Object, Object> map)
    {
      GameObject copy = new GameObject(source.name, source.transform is RectTransform);
      copy.activeSelfField = source.activeSelf;
      copy.layer = source.layer;
      copy.tag = source.tag;
      map[source] = copy;
      foreach (Component c in source.components)
      {
        Component cc = c is Transform ? copy.transform : copy.Attach(c.GetType());
        map[c] = cc;
      }
      for (int i = 0; i < source.transform.childCount; i++)
      {
        CloneShell(source.transform.GetChild(i).gameObject, map).transform.SetParent(copy.transform, false);
      }
      return copy;
    }

    private static bool IsSerialized(FieldInfo f)
    {
      if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
      bool engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
      return engineField || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    private static IEnumerable<FieldInfo> Fields(Type t)
    {
      for (; t != null && t != typeof(object); t = t.BaseType)
      {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
          if (IsSerialized(f)) yield return f;
        }
      }
    }

    private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
    {
      foreach (FieldInfo f in Fields(from.GetType()))
      {
        f.SetValue(to, CopyValue(f.GetValue(from), map));
      }
    }

    private static object CopyValue(object v, Dictionary<Object, Object> map)
    {
      if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
      Object o = v as Object;
      if ((object)o != null) return map.TryGetValue(o, out Object mapped) ? mapped : o;
      Type t = v.GetType();
      if (v is Array a)
      {
        Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
        for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
        return copy;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
      {
        IList copy = (IList)Activator.CreateInstance(t);
        foreach (object item in (IList)v) copy.Add(CopyValue(item, map));
        return copy;
      }
      if (t.IsDefined(typeof(SerializableAttribute), false))
      {
        object copy = t.IsValueType ? v : NewInstance(t);
        CopyFields(v, copy, map);
        return copy;
      }
      // A value of any other type, such as a Dictionary, is shared by reference with the clone;
      // Unity does not serialize such fields, so its clone keeps whatever the component's own
      // construction gave.
      return v;
    }

    /// <summary> The serializer never leaves list, array, string, event or [Serializable] fields null. </summary>
    internal static void FillDefaults(object target)
    {
      foreach (FieldInfo f in Fields(target.GetType()))
      {
        if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
        object value = DefaultFor(f.FieldType);
        if (value != null) f.SetValue(target, value);
      }
    }

    private static object NewInstance(Type t)
    {
      return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
    }

    private static object DefaultFor(Type t)
    {
      if (t == typeof(string)) return "";
      if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
      if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
      {
        object value = NewInstance(t);
        FillDefaults(value);
        return value;
      }
      return null;
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute { }
}
