// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself: the transform
// hierarchy with world and local position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Transform : Component
  {
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    [NonSerialized] private Transform parentField;
    [NonSerialized] private readonly List<Transform> children = new List<Transform>();

    public Transform parent
    {
      get { return parentField; }
      set { SetParent(value, true); }
    }

    public int childCount { get { return children.Count; } }
    public Transform GetChild(int index) { return children[index]; }

    public void SetParent(Transform newParent) { SetParent(newParent, true); }

    public void SetParent(Transform newParent, bool worldPositionStays)
    {
      Vector3 position = this.position, scale = lossyScale;
      Quaternion rotation = this.rotation;
      if ((object)parentField != null) parentField.children.Remove(this);
      parentField = newParent;
      if ((object)newParent != null) newParent.children.Add(this);
      if (worldPositionStays)
      {
        this.position = position;
        this.rotation = rotation;
        Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
        localScale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
      }
    }

    public Vector3 position
    {
      get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
      set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
    }

    public Quaternion rotation
    {
      get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
      set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
    }

    public Vector3 eulerAngles
    {
      get { return rotation.eulerAngles; }
      set { rotation = Quaternion.Euler(value); }
    }

    /// <summary>
    /// Multiplies scales axis by axis and ignores parent rotation, which Unity folds into
    /// lossyScale, so a rotated parent with unequal scales gives another value than the engine.
    /// </summary>
    public Vector3 lossyScale
    {
      get { return parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale); }
    }

    public Vector3 forward { get { return rotation * Vector3.forward; } }

    public Vector3 TransformPoint(Vector3 point)
    {
      Vector3 v = localRotation * Vector3.Scale(localScale, point) + localPosition;
      return parentField == null ? v : parentField.TransformPoint(v);
    }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
      Vector3 v = parentField == null ? point : parentField.InverseTransformPoint(point);
      v = Quaternion.Inverse(localRotation) * (v - localPosition);
      return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
    }
  }

  public sealed class RectTransform : Transform { }
}
