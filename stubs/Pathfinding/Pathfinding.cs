// Stands in for the A* Pathfinding Project (AstarPath, Seeker, Pathfinding.Path/ABPath/GraphNode/NNInfo): shortest paths over nodes and links the scene registers.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

namespace Pathfinding
{
    public class GraphNode
    {
        public readonly Vector3 position;
        internal readonly List<GraphNode> links = new List<GraphNode>();
        internal GraphNode(Vector3 position) { this.position = position; }
    }

    public struct NNInfo
    {
        public GraphNode node;
    }

    public class Path
    {
        public List<GraphNode> path = new List<GraphNode>();
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class ABPath : Path { }

    namespace Serialization.JsonFx { internal class Unused { } }
}

public class AstarPath : MonoBehaviour
{
    static AstarPath instance;
    readonly List<GraphNode> nodes = new List<GraphNode>();

    // The scene's pathfinder; made on first use (the scene would hold it).
    public static AstarPath active
    {
        get { return instance != null ? instance : instance = new GameObject("A*").AddComponent<AstarPath>(); }
    }

    // Registration of the graph by the scene (the real one scans the scene for it).
    public GraphNode AddNode(Vector3 position)
    {
        var node = new GraphNode(position);
        nodes.Add(node);
        return node;
    }

    public void Link(GraphNode a, GraphNode b)
    {
        if (!a.links.Contains(b)) { a.links.Add(b); b.links.Add(a); }
    }

    public NNInfo GetNearest(Vector3 position)
    {
        GraphNode best = null;
        foreach (GraphNode n in nodes)
            if (best == null || Vector3.Distance(n.position, position) < Vector3.Distance(best.position, position)) best = n;
        return new NNInfo { node = best };
    }

    // Dijkstra over the links, by distance; an empty path when the goal cannot be reached.
    internal ABPath FindPath(Vector3 start, Vector3 end)
    {
        GraphNode from = GetNearest(start).node, to = GetNearest(end).node;
        var p = new ABPath();
        if (from == null || to == null) return p;
        var dist = new Dictionary<GraphNode, float> { { from, 0f } };
        var prev = new Dictionary<GraphNode, GraphNode>();
        var open = new List<GraphNode> { from };
        while (open.Count > 0)
        {
            GraphNode cur = open[0];
            foreach (GraphNode n in open) if (dist[n] < dist[cur]) cur = n;
            open.Remove(cur);
            if (cur == to) break;
            foreach (GraphNode next in cur.links)
            {
                float d = dist[cur] + Vector3.Distance(cur.position, next.position);
                float old;
                if (dist.TryGetValue(next, out old) && old <= d) continue;
                dist[next] = d;
                prev[next] = cur;
                if (!open.Contains(next)) open.Add(next);
            }
        }
        if (!dist.ContainsKey(to)) return p;
        for (GraphNode n = to; n != from; n = prev[n]) p.path.Insert(0, n);
        p.path.Insert(0, from);
        p.vectorPath = p.path.ConvertAll(n => n.position);
        return p;
    }
}

public class Seeker : MonoBehaviour
{
    // The path is searched now and handed to the callback on the next frame, as the real one does asynchronously.
    public void StartPath(Vector3 start, Vector3 end, Action<Path> callback)
    {
        ABPath p = AstarPath.active.FindPath(start, end);
        StartCoroutine(Deliver(p, callback));
    }

    System.Collections.IEnumerator Deliver(Path p, Action<Path> callback)
    {
        yield return null;
        if (callback != null) callback(p);
    }
}
