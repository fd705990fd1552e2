// Stand-in for Unity's scene management (UnityEngine.SceneManagement): the active scene, its root
// objects, and scene loads. The host hands LoadScene the code that creates the scene's objects, in
// place of the scene file that Unity reads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public int handle { get; }

        public string name => SceneManager.loaded.TryGetValue(handle, out string sceneName) ? sceneName : null;

        public bool isLoaded => SceneManager.loaded.ContainsKey(handle);

        public bool IsValid()
        {
            return isLoaded;
        }

        public GameObject[] GetRootGameObjects()
        {
            int sceneHandle = handle;
            return GameObject.live
                .Where(gameObject => gameObject.transform.parent == null && gameObject.sceneHandle == sceneHandle)
                .ToArray();
        }
    }

    public static class SceneManager
    {
        internal const int KeptSceneHandle = -1;

        internal static readonly Dictionary<int, string> loaded = new Dictionary<int, string>
        {
            { KeptSceneHandle, "DontDestroyOnLoad" },
            { 1, string.Empty }
        };

        private static int _activeHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene(_activeHandle);
        }

        /// <summary>
        /// Unloads the active scene's objects (not the kept ones), makes a new scene active, lets
        /// createObjects build it, then raises sceneLoaded.
        /// </summary>
        public static void LoadScene(string sceneName, Action createObjects)
        {
            foreach (GameObject root in GetActiveScene().GetRootGameObjects())
                root.DestroyNow();
            loaded.Remove(_activeHandle);

            _activeHandle++;
            loaded[_activeHandle] = sceneName;
            createObjects?.Invoke();
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
