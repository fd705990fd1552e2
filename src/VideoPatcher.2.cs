using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace TexturePatcher
{
    /// <summary>
    /// Replaces the 5-S TV video with a pre-encoded .webm.
    /// </summary>
    internal static class VideoPatcher
    {
        private static bool _initialized;
        private static bool _videoReplaced;

        private const string TargetSceneName = "1567f75bc4488644684d7a25471dbe95";
        private const string VideoFileName = "5-S end video new.webm";

        private static string _cachedVideoPath;
        private static VideoPatcherRunner _runner;
        private static Coroutine _retryCoroutine;

        private static void Log(string msg) => Plugin.LoggerInstance?.LogInfo("[TexturePatcher] " + msg);
        private static void LogWarn(string msg) => Plugin.LoggerInstance?.LogWarning("[TexturePatcher] " + msg);
        private static void LogErr(string msg) => Plugin.LoggerInstance?.LogError("[TexturePatcher] " + msg);

        /// <summary>
        /// Idempotent: once setup succeeds, later calls do nothing. If the video file is missing or
        /// the runner can't be made, _initialized stays false, so a later call retries the whole
        /// setup.
        /// </summary>
        public static void Initialize()
        {
            if (_initialized) return;

            // Location is the loaded plugin DLL, so the translated video must sit in the same
            // folder. A null directory falls back to an empty string, which leaves a relative
            // path.
            string pluginDir = Path.GetDirectoryName(typeof(VideoPatcher).Assembly.Location) ?? string.Empty;
            _cachedVideoPath = Path.Combine(pluginDir, VideoFileName);

            if (!File.Exists(_cachedVideoPath))
            {
                LogWarn("No se encontró el video traducido: " + _cachedVideoPath);
                return;
            }

            CreateRunner();
            if (_runner == null)
            {
                LogErr("VideoPatcher: No se pudo crear el Coroutine Runner.");
                return;
            }

            SceneManager.sceneLoaded += OnSceneLoaded;

            _initialized = true;
        }

        // -------------------------------------------------------------------------
        // Runner helper
        // -------------------------------------------------------------------------
        private static void CreateRunner()
        {
            // The runner outlives scene loads via DontDestroyOnLoad, so one instance serves every
            // visit to the target scene.
            if (_runner != null) return;

            GameObject go = new GameObject("TexturePatcher.VideoPatcherRunner");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<VideoPatcherRunner>();
        }

        // -------------------------------------------------------------------------
        // Scene / search logic
        // -------------------------------------------------------------------------
        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Comparing against the scene's name string, so only that one level triggers the swap.
            // The flag is reset because each load brings a fresh VideoPlayer that needs replacing
            // again.
            if (!_initialized || scene.name != TargetSceneName) return;

            _videoReplaced = false;
            StartRetryRoutine(scene);
        }

        private static void StartRetryRoutine(Scene scene)
        {
            if (_runner == null) CreateRunner();
            if (_runner == null)
            {
                LogErr("VideoPatcher: No se pudo crear el Coroutine Runner.");
                return;
            }

            // Asegurarnos de detener cualquier rutina anterior para evitar duplicados.
            if (_retryCoroutine != null)
            {
                _runner.StopCoroutine(_retryCoroutine);
                _retryCoroutine = null;
            }

            _retryCoroutine = _runner.StartCoroutine(TryReplaceWithRetries(scene));
        }

        /// <summary>
        /// Polls at most 20 times, 0.5 s apart, so it gives up roughly 10 seconds after the first
        /// frame.
        /// </summary>
        private static IEnumerator TryReplaceWithRetries(Scene scene)
        {
            // Give the scene one frame to activate its root objects
            yield return null;

            const int maxAttempts = 20;

            for (int attempt = 1; attempt <= maxAttempts; attempt++)
            {
                // Stops early if another path already replaced the video, or the player left the
                // scene; comparing the active scene's name avoids touching objects from a scene
                // that is unloading.
                if (_videoReplaced || !scene.IsValid() || SceneManager.GetActiveScene().name != scene.name)
                {
                    break;
                }

                if (TryReplaceFiveSVideo(scene))
                {
                    break;
                }

                yield return new WaitForSeconds(0.5f);
            }

            if (!_videoReplaced)
            {
                LogWarn("No se pudo localizar/reemplazar el VideoPlayer de 5-S.");
            }

            _retryCoroutine = null;
        }

        private static bool TryReplaceFiveSVideo(Scene scene)
        {
            if (!scene.IsValid()) return false;

            // FindRootObject also searches descendants, so "Exit Lobby Interior" need not be a
            // root. The rest of the path is exact and relative: Table top, TV, Screen.
            GameObject exitLobbyInterior = FindRootObject(scene, "Exit Lobby Interior");
            if (exitLobbyInterior == null) return false;

            Transform tableTop = exitLobbyInterior.transform.Find("Table top");
            if (tableTop == null) return false;

            Transform tv = tableTop.Find("TV");
            if (tv == null) return false;

            Transform screen = tv.Find("Screen");
            if (screen == null) return false;

            // The search includes inactive children, so a disabled player is still found.
            VideoPlayer vp = screen.GetComponent<VideoPlayer>()
                             ?? screen.GetComponentInChildren<VideoPlayer>(true);

            if (vp == null) return false;

            return ReplaceVideo(vp);
        }

        private static bool ReplaceVideo(VideoPlayer vp)
        {
            // Once replaced, returns true without touching the player, so repeat calls are
            // harmless.
            if (_videoReplaced || vp == null) return _videoReplaced;

            if (string.IsNullOrEmpty(_cachedVideoPath) || !File.Exists(_cachedVideoPath))
            {
                LogErr("No se encontró el video traducido o la ruta está vacía: " + _cachedVideoPath);
                return false;
            }

            try
            {
                vp.Stop();
                vp.source = VideoSource.Url;
                vp.url = _cachedVideoPath;
                // Removing before adding keeps one subscription per handler even if the same
                // player is handled twice.
                vp.errorReceived -= OnVideoError;
                vp.errorReceived += OnVideoError;
                vp.prepareCompleted -= OnVideoPrepared;
                vp.prepareCompleted += OnVideoPrepared;
                // Playback starts only in OnVideoPrepared; calling Play here could run before the
                // URL is loaded. The flag is set once Prepare is requested, not once it succeeds,
                // so a later decode failure only shows up through OnVideoError.
                vp.Prepare();
                _videoReplaced = true;
                return true;
            }
            catch (Exception ex)
            {
                LogErr($"Error reemplazando el video de 5-S:\n{ex}");
                return false;
            }
        }

        private static void OnVideoPrepared(VideoPlayer vp)
        {
            if (vp == null) return;
            // Unsubscribing after the first prepare keeps a later Prepare on this player from
            // restarting it through this handler.
            vp.prepareCompleted -= OnVideoPrepared;
            try
            {
                vp.Play();
            }
            catch (Exception ex)
            {
                LogErr($"Error iniciando reproducción:\n{ex}");
            }
        }

        private static void OnVideoError(VideoPlayer vp, string message)
        {
            LogErr("Error del VideoPlayer: " + message);
        }

        // -------------------------------------------------------------------------
        // Hierarchy helpers
        // -------------------------------------------------------------------------
        private static GameObject FindRootObject(Scene scene, string name)
        {
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                if (root == null)
                {
                    continue;
                }

                if (root.name == name)
                {
                    return root;
                }

                Transform found = FindChildRecursive(root.transform, name);
                if (found != null)
                {
                    return found.gameObject;
                }
            }

            return null;
        }

        private static Transform FindChildRecursive(Transform parent, string name)
        {
            if (parent == null) return null;
            // Ordinal comparison, depth-first; the first match in traversal order wins when names
            // repeat.
            if (string.Equals(parent.name, name, StringComparison.Ordinal)) return parent;

            foreach (Transform child in parent)
            {
                Transform found = FindChildRecursive(child, name);
                if (found != null) return found;
            }

            return null;
        }

        public static void Shutdown()
        {
            if (!_initialized) return;

            SceneManager.sceneLoaded -= OnSceneLoaded;

            // The coroutine is stopped before the runner is destroyed; destroying the runner would
            // end it anyway, but this also clears the handle in a known order.
            if (_runner != null && _retryCoroutine != null)
            {
                try { _runner.StopCoroutine(_retryCoroutine); }
                catch { }
            }

            _retryCoroutine = null;
            _videoReplaced = false;
            _initialized = false;

            if (_runner != null)
            {
                try { UnityEngine.Object.Destroy(_runner.gameObject); }
                catch { }
                _runner = null;
            }
        }

        // -------------------------------------------------------------------------
        // Coroutine runner
        // -------------------------------------------------------------------------
        private sealed class VideoPatcherRunner : MonoBehaviour
        {
        }
    }
}
