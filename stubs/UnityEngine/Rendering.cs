// Stand-in for the Unity engine (UnityEngine.Texture/Texture2D/Sprite/Material/Shader/renderers/Animator/ParticleSystem/
// AudioClip/AudioSource/Camera/Canvas/RectTransformUtility): state holders; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        internal Color[] m_Pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        internal void Resize(int w, int h)
        {
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color[w * h];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }

        /// <summary>
        /// Apply does nothing here, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public static class ImageConversion
    {
        // Sizes the texture from the PNG header; nothing reads loaded pixels, so they stay blank.
        // False when the data is not a PNG.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            byte[] sig = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (data == null || data.Length < 24) return false;
            for (int i = 0; i < 8; i++)
                if (data[i] != sig[i]) return false;
            tex.Resize(ReadInt(data, 16), ReadInt(data, 20));
            return true;
        }

        static int ReadInt(byte[] d, int p)
        {
            return (d[p] << 24) | (d[p + 1] << 16) | (d[p + 2] << 8) | d[p + 3];
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit;

        Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            s.name = "";
            return s;
        }

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        public Rect rect
        {
            get { return m_Rect; }
        }

        public Bounds bounds
        {
            get
            {
                Vector2 size = m_Rect.size / m_PixelsPerUnit;
                Vector2 c = (m_Rect.size / 2f - m_Pivot) / m_PixelsPerUnit;
                return new Bounds(c, size);
            }
        }
    }

    public sealed class Shader : Object
    {
        // No shaders are compiled: a shader is known by its name only.
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, unlike Unity's Shader.Find, which returns null
            // when no shader of that name exists.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        [SerializeField] Texture m_MainTexture;

        // Used by the prefab reader for a material written as a nested object.
        Material()
        {
            name = "";
        }

        public Material(Shader shader)
        {
            // The shader argument is dropped and nothing keeps it, whereas Unity sets the new
            // material's shader from it.
            name = "";
        }

        public Texture mainTexture
        {
            get { return m_MainTexture; }
            set { m_MainTexture = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;
        [SerializeField] Material m_Material;

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public Material material
        {
            // The serialized material is returned as is, whereas Unity's Renderer.material makes
            // the renderer its own copy of the shared material on first access.
            get { return m_Material; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        [SerializeField] Color m_StartColor = Color.white;
        bool m_Playing;

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem ps)
            {
                m_System = ps;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(m_System.m_StartColor); }
                set { m_System.m_StartColor = value.color; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly HashSet<string> m_Triggers = new HashSet<string>();

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public void SetTrigger(string name)
        {
            // Triggers and bools are only recorded, and no state machine reads or resets them.
            m_Triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        bool m_Playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // No sound is output and clip lengths are unknown: a source plays from Play until Stop.
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = m_Clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        // No sound is output; a one-shot does not change the source's state.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    public class Camera : Behaviour
    {
        // The enabled camera tagged MainCamera; one is created at the origin when there is none.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in World.AllInScene())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                // Unity returns null when no such camera exists, while this stub makes a new
                // camera object instead.
                GameObject cam = new GameObject("Main Camera");
                cam.tag = "MainCamera";
                return cam.AddComponent<Camera>();
            }
        }

        // Screen pixels and world units map one to one.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // The input z is dropped and the result lies at z = 0. Unity takes that z as the
            // distance from the camera.
            return new Vector3(position.x, position.y, 0f);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            // The camera and the rect's rotation are ignored, so the result is always true. Unity
            // casts a ray from the camera onto the rect's plane and returns false when it misses.
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
