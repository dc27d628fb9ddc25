// Stand-in for the game engine's navigation (UnityEngine.AI), not the engine itself: there is no
// navigation mesh. An enabled agent with a destination moves its object straight toward it at
// `speed` units a second and faces its way, over the ground only: it keeps its height, as the
// engine keeps an agent on its mesh. An enabled obstacle that stands on the destination cuts the
// ground `radius` around it, so the agent stops at its edge, unless the obstacle is on the agent's
// own object or one of its parents. Every path asked for is complete.
using System;

namespace UnityEngine.AI
{
  public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

  public class NavMeshPath
  {
    public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    public Vector3[] corners = new Vector3[0];
  }

  public class NavMeshObstacle : Behaviour { }

  public class NavMeshAgent : Behaviour
  {
    public float speed = 3.5f;
    public float radius = 0.5f;
    [NonSerialized] private NavMeshPath current = new NavMeshPath();

    public NavMeshPath path { get { return current; } }
    public bool hasPath { get { return enabled && current.status == NavMeshPathStatus.PathComplete; } }
    public Vector3 destination { get { return current.corners.Length > 0 ? current.corners[current.corners.Length - 1] : transform.position; } }

    public bool CalculatePath(Vector3 targetPosition, NavMeshPath result)
    {
      result.corners = new[] { transform.position, targetPosition };
      result.status = NavMeshPathStatus.PathComplete;
      return true;
    }

    public bool SetPath(NavMeshPath newPath)
    {
      current = newPath;
      return true;
    }

    public bool SetDestination(Vector3 target)
    {
      NavMeshPath p = new NavMeshPath();
      CalculatePath(target, p);
      return SetPath(p);
    }

    internal void Move(float deltaTime)
    {
      if (!hasPath) return;
      Vector3 from = transform.position, to = destination;
      to.y = from.y;
      foreach (NavMeshObstacle obstacle in EngineHost.Find<NavMeshObstacle>())
      {
        Vector3 centre = obstacle.transform.position;
        centre.y = from.y;
        if (!obstacle.enabled || (to - centre).magnitude >= radius || IsOwn(obstacle.transform)) continue;
        Vector3 away = from - centre;
        to = away.magnitude <= radius ? from : centre + away.normalized * radius;
      }
      Vector3 way = to - from;
      transform.position = Vector3.MoveTowards(from, to, speed * deltaTime);
      if (way.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(way);
    }

    private bool IsOwn(Transform t)
    {
      for (Transform own = transform; own != null; own = own.parent)
      {
        if (own == t) return true;
      }
      return false;
    }
  }
}
