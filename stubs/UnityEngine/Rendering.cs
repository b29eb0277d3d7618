// Stand-in for Unity: cameras (orthographic screen/world maths), renderers, materials and particles. They hold values; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        /// <summary>
        /// Only orthographic projection is modelled; Unity also supports perspective cameras.
        /// </summary>
        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = (position - transform.position) * PixelsPerUnit;
            // Camera rotation is ignored, unlike Unity.
            return new Vector3(offset.x + Screen.width / 2f, offset.y + Screen.height / 2f, position.z - transform.position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var offset = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f) / PixelsPerUnit;
            return new Vector3(transform.position.x + offset.x, transform.position.y + offset.y, transform.position.z + position.z);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is dropped; Unity uses it for the depth buffer's bit count.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        public Material(Material source)
        {
            name = source?.name;
            if (source != null)
            {
                foreach (var pair in source._values)
                {
                    _values[pair.Key] = pair.Value;
                }
            }
        }

        public float GetFloat(int id) => _values.TryGetValue(id, out object v) ? (float)v : 0f;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public void SetFloat(int id, float value) => _values[id] = value;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public void SetColor(string name, Color value) => _values[Shader.PropertyToID(name)] = value;

        public void SetColor(int id, Color value) => _values[id] = value;

        public void SetVector(string name, Vector4 value) => _values[Shader.PropertyToID(name)] = value;

        public void SetVector(int id, Vector4 value) => _values[id] = value;

        public void SetTexture(string name, Texture value) => _values[Shader.PropertyToID(name)] = value;

        public Texture GetTexture(string name) => _values.TryGetValue(Shader.PropertyToID(name), out object v) ? (Texture)v : null;
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];

        public bool enabled { get; set; } = true;

        public string sortingLayerName { get; set; } = "Default";

        public int sortingOrder { get; set; }

        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(Size, transform.lossyScale));

        protected virtual Vector3 Size => Vector3.one;

        public Material material
        {
            get => _materials.Length > 0 ? _materials[0] : null;
            set => _materials = new[] { value };
        }

        public Material sharedMaterial
        {
            // Both properties share one object here, whereas Unity's material getter clones the
            // shared material on first access.
            get => material;
            set => material = value;
        }

        public Material[] materials
        {
            get => _materials.ToArray();
            set => _materials = value?.ToArray() ?? new Material[0];
        }
    }

    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool flipX { get; set; }

        public SpriteMaskInteraction maskInteraction { get; set; }

        /// <summary>
        /// A fixed 100 pixels per unit with the pivot at the centre is assumed; Unity uses each
        /// sprite's own pixelsPerUnit and pivot.
        /// </summary>
        protected override Vector3 Size => sprite == null ? Vector3.zero : new Vector3(sprite.rect.width / 100f, sprite.rect.height / 100f, 0f);
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => System.Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public struct TrailModule
        {
            private readonly ParticleSystem _system;

            internal TrailModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get => _system._trailsEnabled;
                set => _system._trailsEnabled = value;
            }
        }

        private bool _trailsEnabled;

        public bool isPlaying { get; private set; }

        public TrailModule trails => new TrailModule(this);

        /// <summary>
        /// Only the flag changes; no particles are emitted or simulated.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Rendering.Universal
{
    // Stand-in for the URP camera settings: whether post-processing is on.
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderPostProcessing { get; set; }
    }
}
