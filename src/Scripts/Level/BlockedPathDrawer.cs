/*
 * Scene singleton that animates a trail of screen-space icons along the nav-graph path from a
 * point to a work component's nearest free waypoint, then removes them one by one. Show cancels
 * any running animation, frees the old icons and starts ShowPoints, which fills a shared stack
 * with the path and walks it, dropping an icon every 0.5 world units. Icons come from the shared
 * prefab cache and are tracked in _points so they can be handed back. Init prepares the cache
 * entries, list and stack that Show relies on.
 */
using System.Collections;
using System.Collections.Generic;
using Belmera.Utils.Cache;
using Belmera.Utils.Singleton;
using Belmera.Game.LevelObject.Components.Work;
using Belmera.Game.NavGraph;
using UnityEngine;

namespace Level
{
    public class BlockedPathDrawer : SceneSingleton<BlockedPathDrawer>
    {
        [SerializeField] private GameObject _blockedIcon;
        [SerializeField] private GameObject _crossIcon;
        [SerializeField] private GameObject _freeIcon;
        /// <summary>
        /// Icons currently on screen, in placement order; each is freed back to the cache before it
        /// is removed.
        /// </summary>
        private List<CachablePrefab> _points;
        Coroutine _pointsCoroutine;

        private CachablePrefab _blockedIconCachable, _crossIconCachable, _freeIconCachable;
        /// <summary>
        /// Reused path buffer filled by the nav graph and popped point by point as the path is
        /// walked.
        /// </summary>
        private Stack<Vector2> _pathStack;

        protected override void Init()
        {
            _blockedIconCachable = _blockedIcon.GetComponent<CachablePrefab>();
            _crossIconCachable = _crossIcon.GetComponent<CachablePrefab>();
            _freeIconCachable = _freeIcon.GetComponent<CachablePrefab>();

            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(_blockedIconCachable, 1);
            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(_crossIconCachable, 1);
            SceneSingleton<PrefabsCache>.Instance.CheckPrefabForCache(_freeIconCachable, 1);

            _points = new List<CachablePrefab>();
            _pathStack = new Stack<Vector2>();
        }

        public void Show(WorkComponent workComponent, NavGraphPoint basePoint)
        {
            // Stopping the previous coroutine, which may be drawing or already hiding, and
            // clearing its icons keeps two runs from mixing icons in _points.
            if (_pointsCoroutine != null)
                StopCoroutine(_pointsCoroutine);
            ClearPoints();
            _pointsCoroutine = StartCoroutine(ShowPoints(workComponent, basePoint));
        }

        private IEnumerator ShowPoints(WorkComponent workComponent, NavGraphPoint basePoint)
        {
            var wait = new WaitForSeconds(0.02f);
            // Item1 is the target waypoint; the distance in Item2 is not used here.
            var pointAndDistance = workComponent.GetNearestFreeWaypointWithDistance(basePoint.AffectedEdges, true);
            SceneSingleton<NavGraph>.Instance.GetPath(basePoint.AffectedEdges, pointAndDistance.Item1, _pathStack, true);
            // The first pop expects the path to hold at least one point. Spacing is measured from
            // the base point's position.
            Vector2? nextPoint = _pathStack.Pop();
            Vector2 oldPointPosition = basePoint.transform.position;
            bool nowPathIsBlocked = false, cross = false;
            while (nextPoint != null)
            {
                // Each outer pass places at most one icon. delta is the step still to travel, and
                // the inner loop consumes whole segments until a 0.5-unit step ends inside one.
                float delta = 0.5f;
                do
                {
                    delta = PlacePoint((Vector2)nextPoint, delta, ref oldPointPosition);
                    if (delta >= float.Epsilon)
                    {
                        if (_pathStack.Count > 0)
                        {
                            nextPoint = _pathStack.Pop();
                            // A point whose x equals float.MaxValue is treated as a marker, not a
                            // position. It switches the rest of the trail to blocked icons, flags
                            // the next icon as a cross, and then the point after it is popped.
                            if (Mathf.Abs(((Vector2)nextPoint).x - float.MaxValue) < float.Epsilon)
                            {
                                nowPathIsBlocked = true;
                                cross = true;
                                nextPoint = _pathStack.Pop();
                            }
                        }
                        else
                        {
                            nextPoint = null;
                        }
                    }
                } while (delta > float.Epsilon && nextPoint != null);

                // An icon is placed only when the step ended inside a segment (delta at most
                // epsilon), with oldPointPosition holding its world position. Running out of path
                // with step left over places nothing.
                if (delta <= float.Epsilon)
                {
                    // After a marker, the first icon is a cross and later ones are blocked icons;
                    // before any marker, icons are free icons. cross is cleared after each icon.
                    var temp = nowPathIsBlocked ?
                        (cross ? SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_crossIconCachable) : SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_blockedIconCachable)) 
                        : SceneSingleton<PrefabsCache>.Instance.GetCachedInstanceForPrefab(_freeIconCachable);
                    cross = false;
                    temp.transform.SetParent(transform, false);
                    // The world position is converted to screen pixels through the main camera.
                    temp.transform.position = Camera.main.WorldToScreenPoint(oldPointPosition);
                    _points.Add(temp.GetComponent<CachablePrefab>());
                }
                // At most one icon every 0.02 seconds, which produces the drawing animation.
                yield return wait;
            }

            yield return wait;
            // hide after a while
            _pointsCoroutine = StartCoroutine(HidePoints());
            yield return null;
        }
        
        /// <summary>
        /// Moves oldPosition toward target by at most delta and returns delta minus the distance
        /// that was left. Example: from (0,0) toward (0.3,0) with delta 0.5, it reaches the target
        /// and returns 0.2; from there toward (1,0) with 0.2, it stops at (0.5,0) and returns -0.5,
        /// which places an icon.
        /// </summary>
        private float PlacePoint(Vector2 target, float delta, ref Vector2 oldPosition)
        {
            float distance = Vector2.Distance(oldPosition, target);
            oldPosition = Vector2.MoveTowards(oldPosition, target, delta);
            return delta - distance;
        }

        /// <summary>
        /// Frees icons oldest first, one every 0.02 seconds.
        /// </summary>
        private IEnumerator HidePoints()
        {
            var wait = new WaitForSeconds(0.02f);
            while (_points.Count > 0)
            {
                SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(_points[0]);
                _points.RemoveAt(0);
                yield return wait;
            }
            yield return null;
        }

        /// <summary>
        /// Frees every icon at once, within a single frame.
        /// </summary>
        private void ClearPoints()
        {
            while (_points.Count > 0)
            {
                SceneSingleton<PrefabsCache>.Instance.FreeCachedInstance(_points[0]);
                _points.RemoveAt(0);
            }
        }
    }
}
