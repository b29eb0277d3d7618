/*
 * Shows a 3D prefab through a 2D sprite. It takes a free camera from the pool, spawns the prefab
 * under it and puts the camera's RenderTexture into the sprite material. Then it links the spawned
 * Rotator, Stated3DObjectsGroup and Animator to the level object and, for runners, the
 * RunnerComponent. Setup waits for SceneLoader: units that start after the render scene loads set
 * up in Start, and earlier ones set up from LoadCompleteHandler.
 */
using Belmera.Game.LevelObject;
using Belmera.Game.LevelObject.Components.Runner;
using UnityEngine;

public class RenderedUnit : MonoBehaviour, IAnimatorProvider
{
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private GameObject prefab;
    [SerializeField] private LevelObject levelObject;
    [SerializeField] private bool isRunner = true;
    [SerializeField] private bool flipAxis;
    
    
    private bool isSetUp = false;


    private RendererCamera camera;

    /// <summary>
    /// Static and shared by every instance; SceneLoader resets it to false in Awake.
    /// </summary>
    private static bool isSceneLoaded;

    public static bool IsSceneLoaded
    {
        set => isSceneLoaded = value;
    }

    private void Awake()
    {
        SceneLoader.LoadCompleteHandler += SceneLoaded;
    }

    private void Start()
    {
        if (!isSceneLoaded)
        {
            return;
        }
        SetUpCameraAnd3DObject();
    }

    private void SceneLoaded()
    {
        isSceneLoaded = true;
        SetUpCameraAnd3DObject();
    }

    private void SetUpCameraAnd3DObject()
    {
        isSetUp = true;
        
        sprite.color = Color.white;

        // Reading material gives this renderer its own material instance, so the texture set below
        // affects only this sprite.
        var mat = sprite.material;

        // GetNextFreeCamera returns null when every pooled camera is taken.
        camera = FindObjectOfType<RendererCameraPool>().GetNextFreeCamera();

        camera.gameObject.SetActive(true);
        
        var renTexture = camera.GetTexture();
        
        mat.SetTexture("RenTexture2D",renTexture);

        var obj = camera.SetObject(prefab);

        if (isRunner)
        {
            // Only runners pass their RunnerComponent, and Rotator turns the model only when it
            // has a runner.
            obj.GetComponentInChildren<Rotator>().SetRunner(gameObject.GetComponent<RunnerComponent>());
        }

        obj.GetComponentInChildren<Rotator>().SetLevelObject(levelObject);
        
        obj.GetComponentInChildren<Stated3DObjectsGroup>().SetLevelObject(levelObject);
        
        var anim = obj.GetComponentInChildren<Animator>();

        // The animator of the spawned copy, not the prefab's, drives the level object's states.
        levelObject.SetAnimator(anim);

        if (isRunner)
        {
            GetComponent<RunnerComponent>().SetAnimator(anim);
        }
        
        if (flipAxis)
        {
            var t = obj.GetComponentInChildren<Rotator>().transform;
            var euler = t.rotation.eulerAngles;
            // Mirrors the facing: for example a yaw of 30 degrees becomes -30.
            euler.y *= -1;
            t.rotation = Quaternion.Euler(euler);
        }
        
    }

    private void OnDestroy()
    {
        SceneLoader.LoadCompleteHandler -= SceneLoaded;
    }

    public Animator GetAnimator()
    {
        // Reads from the prefab asset, not from the copy spawned in SetUpCameraAnd3DObject.
        return prefab.GetComponentInChildren<Animator>();
    }
}
