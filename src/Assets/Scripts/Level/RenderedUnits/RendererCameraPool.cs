/*
 * Hands out the first camera in list order whose IsFree is true, or null when none is.
 */
using System.Collections.Generic;
using UnityEngine;

public class RendererCameraPool : MonoBehaviour
{
    [SerializeField] private List<RendererCamera> cameras;

    public RendererCamera GetNextFreeCamera()
    {
        foreach (var rendererCamera in cameras)
        {
            if (rendererCamera.IsFree)
            {
                return rendererCamera;
            }
        }

        return null;
    }
}
