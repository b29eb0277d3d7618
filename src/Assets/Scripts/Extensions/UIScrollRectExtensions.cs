using UnityEngine;
using UnityEngine.UI;

// Contains class extensions to simplify interaction with
// the UI framework.
public static class UIExtensions
{
    /// <summary>
    /// Scratch buffer reused by every call so that no array is allocated per call. Its contents are
    /// valid only within a single call.
    /// </summary>
    static Vector3[] corners = new Vector3[4];

    // Calculate rect for a RectTransform in a child space.
    public static Bounds TransformBoundsTo(this RectTransform source, Transform target)
    {
        // A null source returns an empty Bounds at the origin with zero size.
        var bounds = new Bounds();

        // Based on code in ScrollRect's internal GetBounds and InternalGetBounds methods.
        if (source != null)
        {
            source.GetWorldCorners(corners);

            // Min starts at the largest value and max at the smallest, so the first corner sets
            // both.
            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);

            var matrix = target.worldToLocalMatrix;
            for (int j = 0; j < 4; j++)
            {
                Vector3 v = matrix.MultiplyPoint3x4(corners[j]);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }

            // A zero-size box at vMin grown to hold vMax is exactly the min/max box of the four
            // corners.
            bounds = new Bounds(vMin, Vector3.zero);
            bounds.Encapsulate(vMax);
        }
        return bounds;
    }

    // Given a scrollRect and a scroll distance in UI co-ordinates,
    // calculate normalized scroll distance
    public static float NormalizeScrollDistance(this ScrollRect scrollRect, int axis, float distance)
    {
        // Use the scrollRect's viewport if it's not null, otherwise use its RectTransform
        var viewport = scrollRect.viewport;
        // Axis indexes Vector3 components: 0 is horizontal, 1 is vertical. Example: content 1000,
        // view 400 and distance 150 give 150 / 600 = 0.25.
        var viewRect = viewport != null ? viewport : scrollRect.GetComponent<RectTransform>();

        // Get the size of the scrolling window
        var viewBounds = new Bounds(viewRect.rect.center, viewRect.rect.size);

        // Get the bounds of the scroll content in the space of the view
        var contBounds = scrollRect.content != null ? scrollRect.content.TransformBoundsTo(viewRect) : new Bounds();

        // Calculate the scrollable distance
        var scrollableDistance = contBounds.size[axis] - viewBounds.size[axis];

        // Normalize the target scroll
        return scrollableDistance == 0f ? 0f : distance / scrollableDistance;
    }

    // Scroll so that target element is centered in scroll rect.
    public static void ScrollToCeneter(this ScrollRect scrollRect, RectTransform target)
    {
        // Example: view center y is 0 and target center y is -150, so the delta is 150. With 600
        // scrollable units that is 0.25, so a position of 1 becomes 0.75. The clamp keeps the
        // result within 0..1.
        var viewport = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.GetComponent<RectTransform>();
        var viewRect = viewport.rect;

        // Convert the target's bounds into the contentRect's space
        var targetBounds = target.TransformBoundsTo(viewport);

        // Calculate how far the scroll should move in UI units
        var scrollDelta = viewRect.center.y - targetBounds.center.y;

        // Convert the move vector into a normalized distance
        var normalizedDelta = scrollRect.NormalizeScrollDistance(1, scrollDelta);

        // Apply the scroll to the normalized distance to the scroll position
        var targetScroll = scrollRect.verticalNormalizedPosition - normalizedDelta;

        // Scroll to that position, ensuring that its within range.
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(targetScroll, 0f, 1f);
    }
}
