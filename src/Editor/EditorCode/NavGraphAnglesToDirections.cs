/*
 * Builds up to eight unit direction vectors in the XY plane from the angle steps in the nav graph
 * settings, then draws each one as a ten-unit line from the world origin so the set can be
 * inspected.
 */
using Belmera.Game.NavGraph;
using UnityEngine;

public class NavGraphAnglesToDirections : MonoBehaviour
{
    [SerializeField]
    NavGraphSettings navGraphSettings;


    [SerializeField]
    Vector3[] directions;

    void Start()
    {
        directions = new Vector3[8];

        float angle = 0.0f;
        for (int i = 0; i < navGraphSettings.PossibleDirections.Length; i++)
        {
            // Angles accumulate, so each direction is the running sum of all steps so far; steps
            // of 45, 45 and 45 give directions at 45, 90 and 135 degrees from the +X axis.
            angle += navGraphSettings.PossibleDirections[i];
            Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            directions[i] = rotation * Vector3.right;
        }
        
    }

    void OnDrawGizmos()
    {
        foreach (Vector3 direction in directions)
        {
            Debug.DrawLine(Vector3.zero, direction * 10f);
        }
    }
}
