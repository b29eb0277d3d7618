/*
 * Adds a repeating gradient sweep on top of the base highlight. Each instance waits a random
 * delay, puts its sprite renderers on a gradient material and moves the gradient offset from -10
 * to 10, one step per frame. A static counter shared by every instance limits how many sweeps run
 * at once. UpdateGlow maps one bounding renderer's area onto every sprite, so the gradient runs
 * across the whole group as one surface. HideAdvancedMaterial stops the loop and restores the base
 * highlight material.
 */
using System.Collections;
using UnityEngine;

public class AdvancedHighlight : Level.Highlight
{
    /// <summary>
    /// Shared by all instances. A sweep starts only when the count is 3 or less and then adds one,
    /// so at most four sweeps run together.
    /// </summary>
    public static int ConcurrentGlows = 0;

    private static readonly int Offset = Shader.PropertyToID("_Offset");
    private static readonly int Opacity = Shader.PropertyToID("_Opacity");
    private static readonly int GradientTiling = Shader.PropertyToID("_Gradient_tiling");
    private static readonly int GradienOffset = Shader.PropertyToID("_Gradien_offset");
    private static readonly int Rotation = Shader.PropertyToID("_Rotation");
    private static readonly int Tiling = Shader.PropertyToID("_Tiling");

    [SerializeField] private Material _advancedMaterial;
    [SerializeField] private Renderer _boundingRenderer;
    [SerializeField] private float _gradientOpacity;
    [SerializeField] private Vector2 _gradientTiling;
    [SerializeField] private float _gradientRotation;

    private Coroutine _glowCoroutine;
    private bool _glow;
    
    protected override void Awake()
    {
        base.Awake();
    }

    private void ShowAdvancedMaterial()
    {
        // Applies the gradient material at the sweep's starting offset right away; the coroutine
        // then waits before moving it.
        Vector4 gradientOffset = new Vector4(0, -10, 0, 0);
        UpdateGlow(gradientOffset);
        _glowCoroutine = StartCoroutine(Glow());
    }

    private void HideAdvancedMaterial()
    {
        // _glow is true only while this instance holds a slot in ConcurrentGlows, so the shared
        // count is given back once when the sweep is hidden midway.
        if (_glow)
        {
            ConcurrentGlows-= 1;
            _glow = false;
        }
        // _glowCoroutine holds the latest link of the self-restarting chain, so this stops
        // whichever link is running.
        StopCoroutine(_glowCoroutine);
        foreach (SpriteRenderer spriteRenderer in Renderers)
        {
            spriteRenderer.material = HighlightMaterial;
        }
    }

    private IEnumerator Glow()
    {
        WaitForSeconds wait = new WaitForSeconds(15f);
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        
        // A random start delay of 5 to 30 seconds keeps instances from starting together.
        yield return new WaitForSeconds(Random.Range(5f, 30f));
        // Polls every 15 seconds until the shared count drops to 3 or below.
        while (ConcurrentGlows > 3)
        {
            yield return wait;
        }
        ConcurrentGlows+=1;
        _glow = true;
        
        Vector4 gradientOffset = new Vector4(0, -10, 0, 0);
        // Steps of 0.4 from -10 take about 50 frames to pass 10, so the length of a sweep depends
        // on frame rate.
        while (gradientOffset.y < 10)
        {
            yield return waitForEndOfFrame;
            gradientOffset.y += 0.4f;
            UpdateGlow(gradientOffset);
        }

        // The slot is released before the 20 to 30 second rest, so other instances can sweep
        // meanwhile.
        _glow = false;
        ConcurrentGlows-=1;
        yield return new WaitForSeconds(Random.Range(20f, 30f));
        
        // Starts a fresh coroutine instead of looping and stores its handle, so
        // HideAdvancedMaterial can stop it.
        _glowCoroutine = StartCoroutine(Glow());
    }


    /// <summary>
    /// Puts every renderer on the gradient material and sets its tiling and offset, so the texture
    /// spans _boundingRenderer's bounds instead of each sprite's own.
    /// </summary>
    private void UpdateGlow(Vector4 gradientOffset)
    {
        foreach (SpriteRenderer spriteRenderer in Renderers)
        {
            spriteRenderer.material = _advancedMaterial;
            
            Bounds boundingBounds = _boundingRenderer.bounds;
            Bounds rendererBounds = spriteRenderer.bounds;

            // This is the share of the bounding box the sprite covers; for example, a 2x1 sprite
            // in 4x2 bounds gives (0.5, 0.5).
            Vector2 relativeSize = new Vector2(rendererBounds.size.x / boundingBounds.size.x,
                rendererBounds.size.y / boundingBounds.size.y);
            spriteRenderer.material.SetVector(Tiling, relativeSize);

            Vector2 offset;
            offset.x = (1 - relativeSize.x) / 2;
            offset.y = (1 - relativeSize.y) / 2;
            // Shifts the window by the distance between the centres. Continuing the example with
            // the bounds centred at 0 and the sprite at x = 1, offset.x = 0.25 - (-1 / 2 * 0.5) =
            // 0.5, and offset.y stays 0.25.
            offset.x -= (_boundingRenderer.bounds.center.x - rendererBounds.center.x) / rendererBounds.size.x * relativeSize.x;
            offset.y -= (_boundingRenderer.bounds.center.y - rendererBounds.center.y) / rendererBounds.size.y * relativeSize.y;
            spriteRenderer.material.SetVector(Offset, offset);

            spriteRenderer.material.SetFloat(Opacity, _gradientOpacity);
            spriteRenderer.material.SetVector(GradientTiling, _gradientTiling);
            spriteRenderer.material.SetVector(GradienOffset, gradientOffset);
            spriteRenderer.material.SetFloat(Rotation, _gradientRotation);

        }
    }

    protected override void StartHighlight()
    {
        base.StartHighlight();
    }

    protected override void StopHighlight()
    {
        base.StopHighlight();
    }
}
