// Stand-in for the game engine's scripting API (UnityEngine), not the engine itself. Physics is not
// simulated: colliders, bodies and forces keep what they are given; a trigger BoxCollider reports
// colliders that come inside its box (EngineHost). Renderers, materials, audio, the animator, the
// line renderer and the canvas group keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class Collider : Component
  {
    public bool enabled = true;
    public bool isTrigger;
    internal virtual Vector3 WorldCenter { get { return transform.position; } }
  }

  public class BoxCollider : Collider
  {
    public Vector3 center;
    public Vector3 size = Vector3.one;
    internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
  }

  public class CapsuleCollider : Collider
  {
    public Vector3 center;
    internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
  }

  public class WheelCollider : Collider { }

  public enum ForceMode { Force, Impulse }

  public class Rigidbody : Component
  {
    public float mass = 1f;
    public Vector3 velocity, angularVelocity, centerOfMass;

    public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime / mass; }
    public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Impulse ? torque : torque * Time.deltaTime; }
  }

  public class ConstantForce : Behaviour
  {
    public Vector3 force;
  }

  public class Shader : Object
  {
    public static Shader Find(string name) { return new Shader { name = name }; }
  }

  public class Material : Object
  {
    public Shader shader;
    public Color color = Color.white;
    public Material(Shader shader) { this.shader = shader; name = shader.name; }
  }

  public class Renderer : Component
  {
    public bool enabled = true;
    public Material material;
    public Bounds bounds;
  }

  public class MeshRenderer : Renderer { }

  public class SkinnedMeshRenderer : Renderer { }

  public class SpriteRenderer : Renderer
  {
    public Color color = Color.white;
  }

  public class LineRenderer : Renderer
  {
    public List<Vector3> positions = new List<Vector3>();
    public int positionCount
    {
      get { return positions.Count; }
      set { while (positions.Count < value) positions.Add(Vector3.zero); positions.RemoveRange(value, positions.Count - value); }
    }
    public void SetPosition(int index, Vector3 position) { if (index >= positionCount) positionCount = index + 1; positions[index] = position; }
    public Vector3 GetPosition(int index) { return positions[index]; }
  }

  public class CanvasGroup : Behaviour
  {
    public float alpha = 1f;
    public bool interactable = true, blocksRaycasts = true;
  }

  public class AudioClip : Object { }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public float volume = 1f;
    public bool isPlaying;
    /// <summary> The clips played with PlayOneShot, in order. </summary>
    [NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();

    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
    public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
  }

  public struct AnimatorStateInfo
  {
    internal string state;
    public bool IsName(string name) { return state == name; }
  }

  public class Animator : Behaviour
  {
    public float speed = 1f;
    [NonSerialized] private string state = "";

    public void Play(string stateName) { state = stateName; }
    public void SetTrigger(string name) { state = name; }
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
  }
}
