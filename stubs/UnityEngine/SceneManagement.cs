// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are not files; loading one clears the roots not kept by
// DontDestroyOnLoad and runs the builder the Host registered for its name. Loads happen at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();
        static string s_Active = "";

        internal static void Reset()
        {
            s_Builders.Clear();
            s_Pending.Clear();
            s_Active = "";
        }

        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = s_Active };
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            while (s_Pending.Count > 0)
            {
                var load = s_Pending[0];
                s_Pending.RemoveAt(0);
                World.ClearScene();
                s_Active = load.Key;
                Action build;
                if (s_Builders.TryGetValue(load.Key, out build)) build();
                load.Value.m_IsDone = true;
            }
        }
    }
}
