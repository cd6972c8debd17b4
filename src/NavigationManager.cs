/*
 * Finds walking routes around world-geometry colliders. LoadPrecache snapshots their bounds, and
 * IsBlocked tests a point against those boxes, widened by AgentRadius on x and z. FindBestPath
 * first tries a straight walk, then falls back to an A* search over grid cells. buildPath then
 * turns the search result into thinned waypoints. Geometry present when LoadPrecache ran is the
 * only thing that blocks, and heights are ignored throughout.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Path service for the AI: LoadPrecache gathers the world geometry that blocks walking, and
/// FindBestPath answers with waypoints around it, found by A* on a grid of CellSize cells.
/// </summary>
public class NavigationManager : MonoSingleton<NavigationManager>
{
    [SerializeField] protected float CellSize = 1f;
    [SerializeField] protected float AgentRadius = 0.3f;
    [SerializeField] protected int MaxSearchNodes = 20000;

    /// <summary>
    /// Bounds is a struct, so these are copies taken at LoadPrecache time and do not follow
    /// colliders that move later.
    /// </summary>
    protected List<Bounds> obstacles = new List<Bounds>();

    /// <summary>
    /// Caches the bounds of every collider whose targetable is world geometry.
    /// </summary>
    public void LoadPrecache()
    {
        obstacles.Clear();
        foreach (ATargetable each in FindObjectsOfType<ATargetable>())
        {
            Collider c = each.GetComponent<Collider>();
            // Only a collider on the same object as the targetable is seen, and trigger colliders
            // are skipped.
            if (each.IsWorldGeometry && null != c && !c.isTrigger)
            {
                obstacles.Add(c.bounds);
            }
        }
    }

    public bool IsBlocked(Vector3 pos)
    {
        foreach (Bounds b in obstacles)
        {
            // For example, a box spanning x 2 to 4 with AgentRadius 0.3 blocks any x from 1.7 to
            // 4.3, at any height.
            if (pos.x >= b.min.x - AgentRadius && pos.x <= b.max.x + AgentRadius &&
                pos.z >= b.min.z - AgentRadius && pos.z <= b.max.z + AgentRadius)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsSegmentClear(Vector3 from, Vector3 to)
    {
        float dist = (to - from).Size2D();
        // The segment is sampled every quarter cell: a distance of 3 with CellSize 1 gives 12
        // steps. Starting at i = 1 skips 'from', so a start inside a box still allows a path out.
        int steps = Mathf.Max(1, Mathf.CeilToInt(dist / (CellSize * 0.25f)));
        for (int i = 1; i <= steps; ++i)
        {
            if (IsBlocked(Vector3.Lerp(from, to, (float)i / steps)))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Waypoints from 'from' to 'to', the last one being 'to'; null when no path exists.
    /// </summary>
    public List<Vector3> FindBestPath(Vector3 from, Vector3 to)
    {
        // An unobstructed straight line gives a single waypoint with no search.
        if (IsSegmentClear(from, to))
        {
            return new List<Vector3>() { to };
        }
        // A blocked goal can never be reached, so the search is skipped.
        if (IsBlocked(to))
        {
            return null;
        }

        Cell start = toCell(from), goal = toCell(to);
        Dictionary<Cell, Cell> cameFrom = new Dictionary<Cell, Cell>();
        Dictionary<Cell, float> cost = new Dictionary<Cell, float>() { { start, 0f } };
        List<Cell> open = new List<Cell>() { start };
        HashSet<Cell> closed = new HashSet<Cell>();

        // Once MaxSearchNodes cells have been expanded, the loop ends and the method returns null
        // even if a path exists.
        while (0 < open.Count && closed.Count < MaxSearchNodes)
        {
            // A linear scan picks the open cell with the lowest cost plus heuristic.
            int bi = 0;
            for (int i = 1; i < open.Count; ++i)
            {
                if (cost[open[i]] + heuristic(open[i], goal) < cost[open[bi]] + heuristic(open[bi], goal))
                {
                    bi = i;
                }
            }
            Cell cur = open[bi];
            open.RemoveAt(bi);
            if (cur.Equals(goal))
            {
                return buildPath(cameFrom, cur, from, to);
            }
            closed.Add(cur);
            for (int dx = -1; dx <= 1; ++dx)
            {
                for (int dz = -1; dz <= 1; ++dz)
                {
                    Cell next = new Cell(cur.x + dx, cur.z + dz);
                    // A neighbour is tested at its cell centre, at the start's height.
                    if ((0 == dx && 0 == dz) || closed.Contains(next) || IsBlocked(toWorld(next, from.y)))
                    {
                        continue;
                    }
                    // Diagonal steps cost about the square root of 2, so the straight-line
                    // heuristic never overestimates the remaining cost.
                    float c = cost[cur] + ((0 != dx && 0 != dz) ? 1.4142f : 1f);
                    float old;
                    // The cost and parent are kept only when this route is cheaper; closed cells
                    // are never reopened.
                    if (!cost.TryGetValue(next, out old) || c < old)
                    {
                        cost[next] = c;
                        cameFrom[next] = cur;
                        if (!open.Contains(next))
                        {
                            open.Add(next);
                        }
                    }
                }
            }
        }
        return null;
    }

    protected List<Vector3> buildPath(Dictionary<Cell, Cell> cameFrom, Cell cur, Vector3 from, Vector3 to)
    {
        List<Vector3> cells = new List<Vector3>();
        Cell prev;
        // The start cell has no cameFrom entry, so the walk back stops there and leaves the start
        // out of the list.
        while (cameFrom.TryGetValue(cur, out prev))
        {
            cells.Insert(0, toWorld(cur, from.y));
            cur = prev;
        }
        if (0 < cells.Count)
        {
            // The goal cell's centre is replaced by the exact target point.
            cells[cells.Count - 1] = to;
        }
        else
        {
            // This branch handles a start and goal that round to the same cell.
            cells.Add(to);
        }

        // Drops the waypoints that a straight walk can skip.
        List<Vector3> path = new List<Vector3>();
        // A cell is kept only when the next one cannot be reached straight from the last kept
        // point. With cells A, B and C, a clear line from 'from' to B drops A; if 'from' to C is
        // blocked, B is kept and becomes the new anchor.
        Vector3 anchor = from;
        for (int i = 0; i < cells.Count; ++i)
        {
            if (i == cells.Count - 1 || !IsSegmentClear(anchor, cells[i + 1]))
            {
                path.Add(cells[i]);
                anchor = cells[i];
            }
        }
        return path;
    }

    /// <summary>A grid cell on the ground plane.</summary>
    protected struct Cell
    {
        /// <summary>
        /// Default struct equality compares both fields, so dictionary and hash-set lookups match
        /// cells by value.
        /// </summary>
        public int x, z;
        public Cell(int x, int z) { this.x = x; this.z = z; }
    }

    protected Cell toCell(Vector3 p)
    {
        // With CellSize 1, x 2.6 maps to cell 3, the nearest grid point.
        return new Cell(Mathf.RoundToInt(p.x / CellSize), Mathf.RoundToInt(p.z / CellSize));
    }

    protected Vector3 toWorld(Cell c, float y)
    {
        return new Vector3(c.x * CellSize, y, c.z * CellSize);
    }

    protected static float heuristic(Cell a, Cell b)
    {
        // The result is the straight-line distance in cell units.
        return Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.z - b.z) * (a.z - b.z));
    }
}
