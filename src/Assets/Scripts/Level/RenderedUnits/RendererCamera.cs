/*
 * One camera slot of the pool. Awake caches the child Camera and its target texture. SetObject
 * spawns a prefab at the slot's position, parents it here and marks the slot taken.
 */
using UnityEngine;

public class RendererCamera : MonoBehaviour
{
    private Camera camera;

    private RenderTexture renderTexture;

    /// <summary>
    /// Within this class only SetObject changes it, setting it to false.
    /// </summary>
    private bool isFree = true;

    public bool IsFree
    {
        get => isFree;
        private set => isFree = value;
    }

    private void Awake()
    {
        camera = GetComponentInChildren<Camera>();
        renderTexture = camera.targetTexture;
    }

    public RenderTexture GetTexture()
    {
        // Logs the problem but still returns null.
        if(renderTexture == null)
            Debug.LogError("RenderTexture is null");
        
        return renderTexture;
    }

    public GameObject SetObject(GameObject prefab)
    {
        var obj = GameObject.Instantiate(prefab, transform.position, Quaternion.identity);
        
        obj.transform.SetParent(transform);

        IsFree = false;

        return obj;
    }
}
