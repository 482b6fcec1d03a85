// Stand-in for the A* Pathfinding Project's Seeker and Path (third-party Unity package): not its
// code. A path goes straight from the start to the end.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A path: its way points, and whether it could not be found.
    /// </summary>
    public class Path
    {
        public bool error;
        public Vector3[] vectorPath;
    }

    public delegate void OnPathDelegate( Path p );
}

/// <summary>
/// Finds paths for its object.
/// </summary>
public class Seeker : MonoBehaviour
{
    Pathfinding.Path current;

    public bool IsDone()
    {
        return true;
    }

    /// <summary>
    /// Finds the straight path and hands it to the callback at once.
    /// </summary>
    public Pathfinding.Path StartPath( Vector3 start, Vector3 end, Pathfinding.OnPathDelegate callback )
    {
        current = new Pathfinding.Path { vectorPath = new[] { start, end } };
        if ( callback != null )
            callback( current );
        return current;
    }

    public Pathfinding.Path GetCurrentPath()
    {
        return current ?? new Pathfinding.Path { vectorPath = new Vector3[ 0 ] };
    }
}
