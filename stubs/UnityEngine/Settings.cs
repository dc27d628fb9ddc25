// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: time, the
// application and quality settings, the project's layer table, and the inspector attributes.
using System;
using System.IO;

namespace UnityEngine
{
  public static class Time
  {
    /// <summary> The stand-in steps every frame by the same fixed time. </summary>
    public static float deltaTime { get { return 0.02f; } }
    public static float time { get; internal set; }
  }

  public static class Application
  {
    public static int targetFrameRate = -1;
  }

  public static class QualitySettings
  {
    public static int vSyncCount = 1;
  }

  public struct LayerMask
  {
    private static string[] layers;

    /// <summary> Reads the layer names from ProjectSettings/TagManager.asset; -1 for an unknown name. </summary>
    public static int NameToLayer(string layerName)
    {
      if (layers == null) layers = ReadLayers();
      return Array.IndexOf(layers, layerName);
    }

    private static string[] ReadLayers()
    {
      foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
      {
        for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
        {
          string path = Path.Combine(dir.FullName, "ProjectSettings", "TagManager.asset");
          if (File.Exists(path)) return Parse(File.ReadAllLines(path));
        }
      }
      throw new FileNotFoundException("ProjectSettings/TagManager.asset");
    }

    private static string[] Parse(string[] lines)
    {
      System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
      bool inLayers = false;
      foreach (string line in lines)
      {
        string t = line.Trim();
        if (t == "layers:") inLayers = true;
        else if (inLayers && t.StartsWith("-")) names.Add(t.Substring(1).Trim());
        else if (inLayers) break;
      }
      return names.ToArray();
    }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public class RequireComponent : Attribute
  {
    public readonly Type[] types;
    public RequireComponent(params Type[] types) { this.types = types; }
  }

  /// <summary>
  /// Header, Space, Tooltip and Range drop their arguments here, whereas Unity keeps them in public
  /// readonly fields (header, height, tooltip, min and max) for the inspector to read.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

  [AttributeUsage(AttributeTargets.Field)]
  public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

  [AttributeUsage(AttributeTargets.Field)]
  public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

  [AttributeUsage(AttributeTargets.Field)]
  public class HideInInspector : Attribute { }
}
