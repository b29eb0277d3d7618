// Stand-in for Unity: textures, sprites, file reads through WWW, sound and animation. They hold values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Reads the size from the image's header (PNG or JPEG).
        public bool LoadImage(byte[] data)
        {
            if (data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            for (int i = 2; data != null && data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length; i += 2 + (data[i + 2] << 8 | data[i + 3]))
            {
                if (data[i + 1] == 0xC0 || data[i + 1] == 0xC2)
                {
                    height = data[i + 5] << 8 | data[i + 6];
                    width = data[i + 7] << 8 | data[i + 8];
                    return true;
                }
            }
            return false;
        }

        public void Apply()
        {
        }

        // The screen is not drawn: what is read stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }
    }

    public static class ImageConversion
    {
        // A PNG of the texture's size, every pixel blank (transparent black).
        public static byte[] EncodeToPNG(this Texture2D texture)
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            header.Write(BigEndian(texture.width), 0, 4);
            header.Write(BigEndian(texture.height), 0, 4);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(pixels, System.IO.Compression.CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + texture.width * 4];
                for (int y = 0; y < texture.height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian(data.Length), 0, 4);
            png.Write(typed, 0, typed.Length);
            png.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        /// <summary>
        /// pixelsPerUnit is ignored here, while Unity uses it to size the sprite in world units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    // A read that is done from the next frame on, as a load is.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly int _frame = Time.frameCount;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (IOException e)
            {
                error = e.Message;
                bytes = new byte[0];
            }
        }

        public string url { get; }

        public byte[] bytes { get; }

        public string error { get; }

        public bool isDone => Time.frameCount > _frame;

        public override bool keepWaiting => !isDone;

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }

        public float length { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool _paused;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            _paused = false;
        }

        public void Stop()
        {
            isPlaying = _paused = false;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || _paused;
            _paused = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private float _stateStart;

        public string CurrentState { get; private set; }

        // How far the state has played: 1 a second.
        public float NormalizedTime => Time.time - _stateStart;

        // The behaviours of the controller's states, told when a state is left and another entered.
        internal readonly List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();

        /// <summary>
        /// The layer argument is ignored, and normalizedTime is taken as seconds. Behaviours are
        /// told inside Play, not during an update as in Unity, and only when one state replaces
        /// another, so the first Play calls no OnStateEnter.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            bool changes = CurrentState != null && CurrentState != stateName;
            if (changes)
            {
                Behaviours.ForEach(b => b.OnStateExit(this, default, 0));
            }
            CurrentState = stateName;
            _stateStart = Time.time - normalizedTime;
            if (changes)
            {
                Behaviours.ForEach(b => b.OnStateEnter(this, default, 0));
            }
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour => Behaviours.OfType<T>().FirstOrDefault();

        public void ForceStateNormalizedTime(float normalizedTime) => _stateStart = Time.time - normalizedTime;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && (bool)v;

        public void SetFloat(string name, float value) => _parameters[name] = value;

        public float GetFloat(string name) => _parameters.TryGetValue(name, out object v) ? (float)v : 0f;
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    // The assets a built player keeps in its Resources folders: the host puts them there by path.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Assets.TryGetValue(path, out Object asset) ? asset as T : null;
    }
}
