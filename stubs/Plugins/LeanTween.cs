// Replacement for the LeanTween engine plug-in (not the plug-in itself): scale and move tweens
// that advance with the engine's frames, start after their delay and end exactly on the target.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBounce, easeInOutBack }

public class LTDescr
{
  internal Transform target;
  internal bool scale;
  internal Vector3 from, to;
  internal float time, delay, passed;
  internal bool begun;
  internal LeanTweenType ease = LeanTweenType.linear;

  public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
  public LTDescr setDelay(float delay) { this.delay = delay; return this; }

  internal Vector3 Value
  {
    get { return scale ? target.localScale : target.position; }
    set { if (scale) target.localScale = value; else target.position = value; }
  }

  /// <summary> Advances the tween; true once it has ended. </summary>
  internal bool Advance(float dt)
  {
    if (target == null) return true;
    if (delay > 0f) { delay -= dt; return false; }
    if (!begun) { begun = true; from = Value; }
    passed += dt;
    float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
    Value = t >= 1f ? to : from + (to - from) * Ease(ease, t);
    return t >= 1f;
  }

  private static float Ease(LeanTweenType type, float t)
  {
    switch (type)
    {
      case LeanTweenType.easeOutBounce:
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + 0.984375f;
      case LeanTweenType.easeInOutBack:
        float s = 1.70158f * 1.525f;
        t *= 2f;
        if (t < 1f) return 0.5f * (t * t * ((s + 1f) * t - s));
        t -= 2f;
        return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
      default:
        return t;
    }
  }
}

public class LeanTween : MonoBehaviour
{
  private static LeanTween runner;
  private readonly List<LTDescr> tweens = new List<LTDescr>();

  public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
  {
    return Add(new LTDescr { target = rectTrans, scale = true, to = to, time = time });
  }

  public static LTDescr move(GameObject gameObject, Vector3 to, float time)
  {
    return Add(new LTDescr { target = gameObject.transform, to = to, time = time });
  }

  private static LTDescr Add(LTDescr tween)
  {
    if (runner == null) runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
    runner.tweens.Add(tween);
    return tween;
  }

  private void Update()
  {
    tweens.RemoveAll(t => t.Advance(Time.deltaTime));
  }
}
