/*
 * Holds the level's nodes and edges and finds shortest ways between places on them. A place is
 * turned into the edges it lies near, each with its share along the edge; GetPath joins two such
 * places to the graph as two extra nodes and runs Dijkstra's search over both directions of every
 * usable edge. Blocking is read live from each obstacle's state, and the graph only relays a
 * Changed event when such an obstacle changes state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;
using Vector2Int = Belmera.Utils.Vector2Int;

namespace Belmera.Game.NavGraph
{
    public enum NavGraphEventType
    {
        Changed
    }

    /// <summary>
    /// An edge of the graph was blocked or freed.
    /// </summary>
    public class NavGraphEvent : BaseEvent<NavGraphEventType, NavGraph>
    {
        public NavGraphEvent(NavGraphEventType subtype, NavGraph target)
        {
            EventSubtype = subtype;
            Target = target;
        }
    }

    /// <summary>
    /// A way between two nodes of the graph; it is blocked while its obstacle is in one of the blocking states.
    /// </summary>
    [Serializable]
    public class NavGraphEdge
    {
        [SerializeField]
        private Vector2Int _nodes;

        [SerializeField]
        private LevelObject.LevelObject _obstacle;

        [SerializeField]
        private List<string> _blockingStates = new List<string>();

        public NavGraphEdge(int from, int to)
        {
            _nodes = new Vector2Int(from, to);
        }

        public int From => _nodes.x;

        public int To => _nodes.y;

        public LevelObject.LevelObject Obstacle => _obstacle;

        /// <summary>
        /// An edge without an obstacle is never blocked; nothing is cached, so the answer follows
        /// the obstacle's state as it is read.
        /// </summary>
        public bool Blocked => _obstacle != null && _blockingStates.Contains(_obstacle.CurrentStateName);
    }

    /// <summary>
    /// The ways of the level. A place on it is the set of edges it stands on (AffectedEdges: edge index, then the place's
    /// share of the way along the edge); paths are the shortest ways between two places.
    /// </summary>
    public class NavGraph : SceneSingleton<NavGraph>
    {
        // Put in a path before a point that is reached through a blocked edge.
        public static readonly Vector2 BlockedMarker = new Vector2(float.MaxValue, 0f);

        [SerializeField]
        private Vector2[] _nodes = new Vector2[0];

        [SerializeField]
        private List<NavGraphEdge> _edges = new List<NavGraphEdge>();

        protected override void Init()
        {
            SceneSingleton<EventManager>.Instance.AddEventListener<LevelObject.LevelObjectEvent>(OnLevelObjectEvent);
        }

        protected override void OnDestroy()
        {
            SceneSingleton<EventManager>.Instance?.RemoveEventListener<LevelObject.LevelObjectEvent>(OnLevelObjectEvent);
            base.OnDestroy();
        }

        private void OnLevelObjectEvent(LevelObject.LevelObjectEvent levelObjectEvent)
        {
            // State changes of objects that are no edge's obstacle raise nothing.
            if (levelObjectEvent.EventSubtype == LevelObject.LevelObjectEventType.StateChanged && _edges.Any(e => e.Obstacle == levelObjectEvent.Target))
            {
                SceneSingleton<EventManager>.Instance.DispatchEvent(new NavGraphEvent(NavGraphEventType.Changed, this));
            }
        }

        public IReadOnlyDictionary<int, float[]> GetAffectedEdges(Vector2 point, float radius)
        {
            var affected = new Dictionary<int, float[]>();
            for (int i = 0; i < _edges.Count; i++)
            {
                Vector2 a = _nodes[_edges[i].From];
                Vector2 b = _nodes[_edges[i].To];
                Vector2 ab = b - a;
                // Projects the point onto the edge and clamps the share to 0..1; a zero-length
                // edge counts the point at its first node. Example: edge (0,0)–(4,0), point
                // (1,0.3): dot 4 over 16 gives t = 0.25, the nearest point (1,0) is 0.3 away, so
                // with radius 0.5 the edge is stored as {0.25}.
                float t = ab.sqrMagnitude < 1e-8f ? 0f : Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude);
                if (Vector2.Distance(point, a + ab * t) <= radius)
                {
                    affected[i] = new[] { t };
                }
            }
            return affected;
        }

        public Vector2 GetPoint(int edge, float t)
        {
            return Vector2.Lerp(_nodes[_edges[edge].From], _nodes[_edges[edge].To], t);
        }

        /// <summary>
        /// The length of the shortest way from one place to another, float.MaxValue when there is none. The path, when asked for,
        /// gets the points to walk through, the first on top; when blocked edges are allowed, BlockedMarker comes before each
        /// point reached through one.
        /// </summary>
        public float GetPath(IReadOnlyDictionary<int, float[]> fromEdges, IReadOnlyDictionary<int, float[]> toEdges, Stack<Vector2> path = null, bool ignoreBlocked = false)
        {
            path?.Clear();
            // The path was cleared first, so a caller gets an empty path along with
            // float.MaxValue.
            if (fromEdges == null || toEdges == null)
            {
                return float.MaxValue;
            }
            // Two indices past the real nodes stand for the start place and the end place.
            int start = _nodes.Length;
            int end = start + 1;
            var links = new List<(int from, int to, float cost, bool blocked, Vector2 point)>();
            for (int i = 0; i < _edges.Count; i++)
            {
                NavGraphEdge edge = _edges[i];
                if (edge.Blocked && !ignoreBlocked)
                {
                    continue;
                }
                float length = Vector2.Distance(_nodes[edge.From], _nodes[edge.To]);
                // Each edge is walked both ways at its straight length; a link's point is where
                // the walker arrives.
                links.Add((edge.From, edge.To, length, edge.Blocked, _nodes[edge.To]));
                links.Add((edge.To, edge.From, length, edge.Blocked, _nodes[edge.From]));
                if (fromEdges.TryGetValue(i, out float[] from))
                {
                    // The start place splits its edge: with share 0.25 on an edge of length 4 it
                    // costs 1 to reach From and 3 to reach To.
                    links.Add((start, edge.From, from[0] * length, edge.Blocked, _nodes[edge.From]));
                    links.Add((start, edge.To, (1f - from[0]) * length, edge.Blocked, _nodes[edge.To]));
                }
                if (toEdges.TryGetValue(i, out float[] to))
                {
                    // The end place is reached from either node at the matching share of the
                    // length, arriving at its own point on the edge.
                    links.Add((edge.From, end, to[0] * length, edge.Blocked, GetPoint(i, to[0])));
                    links.Add((edge.To, end, (1f - to[0]) * length, edge.Blocked, GetPoint(i, to[0])));
                }
                // TryGetValue leaves from or to null when the edge is not in that place's set, so
                // the direct link exists only when both places share edge i.
                if (from != null && to != null)
                {
                    // Joins two places on the same edge without passing a node: shares 0.25 and
                    // 0.75 on length 4 cost 2.
                    links.Add((start, end, Mathf.Abs(from[0] - to[0]) * length, edge.Blocked, GetPoint(i, to[0])));
                }
            }

            var distance = Enumerable.Repeat(float.MaxValue, end + 1).ToArray();
            var previous = new (int from, bool blocked, Vector2 point)?[end + 1];
            var done = new bool[end + 1];
            distance[start] = 0f;
            // Stops once the end is picked, when its distance is final, or when NextNode finds no
            // reachable open node and returns -1.
            for (int current = start; current >= 0 && current != end; current = NextNode(distance, done))
            {
                done[current] = true;
                // Only links to open nodes are relaxed; previous keeps the node, the blocked flag
                // and the point for rebuilding the path.
                foreach (var link in links.Where(l => l.from == current && !done[l.to]))
                {
                    if (distance[current] + link.cost < distance[link.to])
                    {
                        distance[link.to] = distance[current] + link.cost;
                        previous[link.to] = (current, link.blocked, link.point);
                    }
                }
            }
            if (distance[end] == float.MaxValue || path == null)
            {
                return distance[end];
            }
            // Walks back from the end to the start, which has no previous and adds no point. The
            // point is pushed before its marker, so popping gives BlockedMarker first, then the
            // point.
            for (int node = end; previous[node] != null; node = previous[node].Value.from)
            {
                path.Push(previous[node].Value.point);
                if (previous[node].Value.blocked)
                {
                    path.Push(BlockedMarker);
                }
            }
            return distance[end];
        }

        private static int NextNode(float[] distance, bool[] done)
        {
            // Picks the open node with the smallest finite distance, the lowest index on ties, or
            // -1 when every open node is unreachable.
            int next = -1;
            for (int i = 0; i < distance.Length; i++)
            {
                if (!done[i] && distance[i] < float.MaxValue && (next < 0 || distance[i] < distance[next]))
                {
                    next = i;
                }
            }
            return next;
        }
    }
}
