/*
 * Draws an editor wire outline of the CircleCollider2D, with the radius scaled by the X scale
 * only: 0.5 at scale 2 draws 1.
 */
using UnityEngine;

public class CircleGizmo : MonoBehaviour
{
    private CircleCollider2D collider;

    private float radius;

    private void OnDrawGizmos()
    {
        if (!collider)
        {
            collider = GetComponent<CircleCollider2D>();
        }
        radius = collider.radius * transform.localScale.x;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
