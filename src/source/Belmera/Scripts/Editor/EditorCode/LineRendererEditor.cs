/*
 * Keeps a two-point LineRenderer stretched between two assigned transforms, running the same
 * update every frame and from OnDrawGizmos so the line also follows the points in the Scene view.
 */
using UnityEngine;

public class LineRendererEditor : MonoBehaviour
{
    private LineRenderer lineRenderer;

    [SerializeField]
    private Transform point0;
    [SerializeField]
    private Transform point1;


    public LineRenderer LineRenderer
    {
        get
        {
            // The lazy getter refetches the component when the cached reference is null, which
            // covers OnDrawGizmos calls made before Awake has run.
            if (lineRenderer == null)
            {
                lineRenderer = GetComponent<LineRenderer>();
            }
            return lineRenderer;
        }
        set => lineRenderer = value;
    }

    private void Awake()
    {
        LineRenderer = GetComponent<LineRenderer>();
    }

    private void OnDrawGizmos()
    {
        Update();
    }

    private void Update()
    {
        if (LineRenderer == null)
        {
            // Without a LineRenderer the component disables itself and stops its per-frame
            // updates.
            this.enabled = false;
            return;
        }

        LineRenderer.SetPosition(0, point0.position);
        LineRenderer.SetPosition(1, point1.position);
    }
}
