// Stand-in for the Unity engine (UnityEngine.Resources): loads from Assets/Resources beside the build output:
// <path>.json prefabs (see PrefabReader), <path>.png as Texture2D/Sprite, <path>.wav/.ogg/.mp3 as AudioClip. Missing -> null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + ":" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object o = LoadFile(Path.Combine(Root, path), systemTypeInstance);
            if (o != null) s_Cache[key] = o;
            return o;
        }

        static Object LoadFile(string file, Type type)
        {
            bool any = type == typeof(Object);
            if ((any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(file + ".json"))
            {
                GameObject go = PrefabReader.Read(file + ".json");
                if (any || type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            if (File.Exists(file + ".png"))
            {
                if (type == typeof(Sprite)) return LoadSprite(file + ".png");
                if (any || type == typeof(Texture2D) || type == typeof(Texture)) return LoadTexture(file + ".png");
            }
            if (any || type == typeof(AudioClip))
            {
                foreach (string ext in new[] { ".wav", ".ogg", ".mp3" })
                    if (File.Exists(file + ext)) return new AudioClip(Path.GetFileName(file));
            }
            return null;
        }

        internal static Texture2D LoadTexture(string pngFile)
        {
            Texture2D tex = new Texture2D(0, 0);
            tex.LoadImage(File.ReadAllBytes(pngFile));
            tex.name = Path.GetFileNameWithoutExtension(pngFile);
            return tex;
        }

        internal static Sprite LoadSprite(string pngFile)
        {
            Texture2D tex = LoadTexture(pngFile);
            Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            s.name = tex.name;
            return s;
        }

        // Nothing is held in memory beyond what is referenced.
        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation completes at once and s_Cache is left unchanged, whereas Unity frees
            // unreferenced assets over later frames.
            return new AsyncOperation { m_IsDone = true };
        }
    }
}
