// Stand-in for the game engine's navigation (UnityEngine.AI), not the engine itself: there is no
// navigation mesh. An enabled agent with a destination moves its object straight toward it at
// `speed` units a second and faces its way; every path asked for is complete.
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
      Vector3 way = destination - transform.position;
      transform.position = Vector3.MoveTowards(transform.position, destination, speed * deltaTime);
      way.y = 0f;
      if (way.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(way);
    }
  }
}
