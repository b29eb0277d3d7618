/*
 * F11 toggles post-processing on the first URP camera data component found at Start, which must
 * exist in the scene before the key is pressed.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class SwitchPostProcessing : MonoBehaviour
{

    UniversalAdditionalCameraData cameraData;
    void Start()
    {
        cameraData = FindObjectOfType<UniversalAdditionalCameraData>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            cameraData.renderPostProcessing = !cameraData.renderPostProcessing;
        }
    }
}
