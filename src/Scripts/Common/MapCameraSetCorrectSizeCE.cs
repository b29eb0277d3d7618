/*
 * On wake, sets the main camera's orthographic size to 5.4 when the screen is wider than 3:2 and
 * to 6.4 otherwise, without moving any objects.
 */
using UnityEngine;

namespace Common
{
    public class MapCameraSetCorrectSizeCE : MonoBehaviour
    {
        void Awake()
        {
            if ((float)Screen.width / (float)Screen.height > 1.5f)
            {
                Camera.main.orthographicSize = 5.4f;
            }
            else
            {
                Camera.main.orthographicSize = 6.4f;
            }
        }

    }
}
