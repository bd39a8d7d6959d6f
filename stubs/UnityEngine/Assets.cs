// Stand-in for the Unity engine's assets and renderers: TextAsset, Texture2D, Sprite, AudioClip, Renderer, SpriteRenderer, AudioSource, SortingGroup, Camera.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG (IHDR) or JPEG (SOF) header; the pixels stay unread.</summary>
        internal static Texture2D FromBytes(byte[] b)
        {
            if (b != null && b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return new Texture2D(BigEndian(b, 16), BigEndian(b, 20));
            for (int i = 2; b != null && i + 9 < b.Length; i++)
                if (b[i] == 0xFF && (b[i + 1] == 0xC0 || b[i + 1] == 0xC2))
                    return new Texture2D((b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
            return new Texture2D(8, 8) { name = "?" };
        }
        internal static Texture2D FromFile(string path) => FromBytes(File.ReadAllBytes(path));
        static int BigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        /// <summary>
        /// Centred on the origin whatever the pivot in this stub; Unity moves the centre with the
        /// pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale, size = sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
    }

    /// <summary>Audio output keeps plain state: what plays, muted or not, at which volume.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, playOnAwake;
        public float volume = 1, pitch = 1;
        [NonSerialized] bool playing;
        [NonSerialized] public AudioClip lastOneShot;
        /// <summary>
        /// Stays true until Stop or Pause, even past the end of a clip that does not loop, where
        /// Unity turns it false.
        /// </summary>
        public bool isPlaying => playing;
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        public void PlayOneShot(AudioClip c, float volumeScale) { lastOneShot = c; }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A plain field that stays null until set; Unity's Camera.main finds the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main;
        public float orthographicSize = 5;
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
