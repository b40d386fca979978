// Stand-in for the Unity engine: UnityEngine.SceneManagement (one scene at a time; loading destroys the scene's objects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal string m_Name;
        public string name => m_Name;
        public string path => "Assets/Scenes/" + m_Name + ".unity";
        public int buildIndex => 0;
        public int handle => m_Handle;
        public bool isLoaded => m_Handle != 0;
        public bool IsValid() => m_Handle != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in EngineHost.AllObjects()) if (go && go.transform.parent == null) l.Add(go);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        static Scene s_Active;
        static int s_Handles;

        /// <summary>Name the host gives the first scene (default "Main").</summary>
        public static string firstSceneName { get; set; } = "Main";
        public static int sceneCount => s_Active.IsValid() ? 1 : 0;
        public static int sceneCountInBuildSettings => 1;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => s_Active;
        public static Scene GetSceneByName(string name) => s_Active.name == name ? s_Active : default;
        public static bool SetActiveScene(Scene scene) => scene == s_Active;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex == 0 ? firstSceneName : "Scene" + sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>Single mode destroys every root object not kept by DontDestroyOnLoad (at the end of the frame), then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var old = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in old.GetRootGameObjects()) if (!go.m_DontDestroyOnLoad) Object.Destroy(go);
                sceneUnloaded?.Invoke(old);
            }
            s_Active = new Scene { m_Handle = ++s_Handles, m_Name = sceneName };
            Time.LevelLoaded();
            activeSceneChanged?.Invoke(old, s_Active);
            sceneLoaded?.Invoke(s_Active, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneBuildIndex); return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation();

        internal static void OnBoot()
        {
            s_Active = new Scene { m_Handle = ++s_Handles, m_Name = firstSceneName };
            sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single);
        }
        internal static void Reset() => s_Active = default;
    }
}
