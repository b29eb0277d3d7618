// Stand-in for Unity: 2D colliders as shapes to hit with the mouse and to overlap, no physics engine. The mouse's
// OnMouseDown/Enter/Exit go to the object of the topmost collider under it; OnTriggerEnter2D/Exit2D go to both objects when
// two colliders, one of them a trigger, start or stop overlapping.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        protected Vector2 Center => (Vector2)transform.position + Vector2.Scale2(offset, transform.lossyScale);

        public abstract Bounds bounds { get; }

        /// <summary>
        /// Boxes are tested against their axis-aligned bounds, so rotation is ignored, unlike
        /// Unity, which tests the rotated shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => bounds.Contains(point);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => new Bounds(Center, Vector2.Scale2(size, transform.lossyScale));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        private float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        public override Bounds bounds => new Bounds(Center, Vector3.one * (2f * WorldRadius));

        public override bool OverlapPoint(Vector2 point) => Vector2.Distance(point, Center) <= WorldRadius;
    }

    // The box around its points.
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f) };

        /// <summary>
        /// Rotation is ignored here. Point tests and overlaps use this box rather than the
        /// polygon's own outline, whereas Unity tests the polygon itself.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var box = new Bounds(Vector2.Scale2(points[0], transform.lossyScale), Vector3.zero);
                foreach (Vector2 point in points)
                {
                    box.Encapsulate(Vector2.Scale2(point, transform.lossyScale));
                }
                return new Bounds(Center + (Vector2)box.center, box.size);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Vector2 point { get; internal set; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static Collider2D _hovered;

        // The colliders at the origin (only casts of no direction are made by the game).
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            // Direction and distance are ignored and only colliders containing the origin are
            // returned, unlike Unity, which casts a ray along the direction up to the distance.
            return Colliders().Where(c => c.OverlapPoint(origin)).Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
        }

        private static IEnumerable<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled);

        internal static void Reset()
        {
            _touching.Clear();
            _hovered = null;
        }

        // The mouse messages of the frame, before Update.
        internal static void SendMouse()
        {
            Camera camera = Camera.main;
            Collider2D hit = camera == null ? null : RaycastAll(camera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero)
                .Select(h => h.collider).Where(c => !c.isTrigger).OrderBy(c => c.transform.position.z).FirstOrDefault();
            if (hit != _hovered)
            {
                if (_hovered != null)
                {
                    Send(_hovered.gameObject, "OnMouseExit");
                }
                _hovered = hit;
                if (hit != null)
                {
                    Send(hit.gameObject, "OnMouseEnter");
                }
            }
            if (hit != null && Input.GetMouseButtonDown(0))
            {
                Send(hit.gameObject, "OnMouseDown");
            }
        }

        // The trigger messages of the frame, after the physics step.
        internal static void SendTriggers()
        {
            List<Collider2D> colliders = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a.bounds, b.bounds))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Where(p => !_touching.Contains(p)).ToList())
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in _touching.Where(p => !now.Contains(p)).ToList())
            {
                if (a != null && b != null)
                {
                    Send(a.gameObject, "OnTriggerExit2D", b);
                    Send(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        /// <summary>
        /// Overlap is judged on axis-aligned bounds for every shape, circles included. Unity tests
        /// the real shapes and also needs a Rigidbody2D on one of the pair to send trigger
        /// messages; this stub needs none.
        /// </summary>
        private static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;

        private static void Send(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>().Where(s => s.isActiveAndEnabled))
            {
                Engine.Call(script, message, args);
            }
        }
    }
}
