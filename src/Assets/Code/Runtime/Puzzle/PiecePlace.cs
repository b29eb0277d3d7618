/*
 * Draws a 0.5-radius wire sphere gizmo in the editor at this object's position.
 */
using UnityEngine;

public class PiecePlace : MonoBehaviour
{
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.5f);
    }
}
