/*
 * On wake, sets the main camera's orthographic size from the screen aspect ratio. Screens wider
 * than 3:2 get 5.4, others get 6.4, and for the narrower case each listed object is shifted to
 * suit the taller view.
 */
using UnityEngine;

namespace Common
{
    public class MapCameraSetCorrectSize : MonoBehaviour
    {
        [SerializeField] private Transform[] affectedObjects;
        void Awake()
        {
            // Example: 1920x1080 gives 1.78, above 1.5, so the size is 5.4; 1024x768 gives 1.33,
            // so the size is 6.4 and the offsets below apply.
            if ((float)Screen.width / (float)Screen.height > 1.5f)
            {
                Camera.main.orthographicSize = 5.4f;
            }
            else
            {
                Camera.main.orthographicSize = 6.4f;

                foreach (Transform transform in affectedObjects)
                {
                    // Objects with a RectTransform move 0.85 right and 0.85 up; other transforms
                    // move only 0.54 up.
                    if (transform.GetComponent<RectTransform>() != null)
                    {
                        transform.position += 0.85f * Vector3.right;
                        transform.position += 0.85f * Vector3.up;
                    }
                    else
                    {
                        transform.position += Vector3.up * 0.54f;
                    }
                }
            }
        }
    }

}
