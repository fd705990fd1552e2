/*
 * Swaps the clip on one VideoPlayer in one target scene for a video file stored beside the plugin
 * assembly. Initialize checks that the file exists, creates a persistent runner object to host
 * coroutines, and subscribes to sceneLoaded. Each load of the target scene resets the shared flags
 * and starts a retry coroutine. The coroutine locates the player by a fixed object path, points it
 * at the file URL, calls Prepare, and waits for the prepareCompleted or errorReceived callbacks to
 * set those flags. Shutdown reverses the subscription, stops the coroutine and destroys the
 * runner.
 */
using BepInEx;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace TexturePatcher
{
    internal static class VideoPatcher
    {
        /// <summary>
        /// Set only after the file is found and the runner exists; it prevents double subscription
        /// and makes OnSceneLoaded do nothing before that.
        /// </summary>
        private static bool _initialized;
        /// <summary>
        /// Set by OnVideoPrepared only after Play succeeds; it ends both the wait loop and the
        /// attempt loop.
        /// </summary>
        private static bool _videoReplaced;
        /// <summary>
        /// Set by an error callback or a Play exception so the current 10-second wait ends early
        /// and the next attempt runs.
        /// </summary>
        private static bool _prepareFailed;

        private const string TargetSceneName = "1567f75bc4488644684d7a25471dbe95";
        private const string VideoFileName = "5-S end video new.webm";

        private static string _videoPath;
        private static VideoPatcherRunner _runner;
        /// <summary>
        /// The player that currently carries our handlers; null means there is nothing to
        /// unsubscribe.
        /// </summary>
        private static VideoPlayer _currentPlayer;
        /// <summary>
        /// Kept so that a new load of the scene or Shutdown can stop a search that is still
        /// running.
        /// </summary>
        private static Coroutine _retryCoroutine;

        private static void Log(string message)
        {
            Plugin.LoggerInstance?.LogInfo($"[TexturePatcher] {message}");
        }

        private static void LogWarn(string message)
        {
            Plugin.LoggerInstance?.LogWarning($"[TexturePatcher] {message}");
        }

        private static void LogErr(string message)
        {
            Plugin.LoggerInstance?.LogError($"[TexturePatcher] {message}");
        }

        public static void Initialize()
        {
            if (_initialized)
                return;

            string pluginDir = Path.GetDirectoryName(typeof(VideoPatcher).Assembly.Location);
            // If GetDirectoryName returns null, Path.Combine gets an empty directory and yields
            // just the file name, resolved against the working directory.
            _videoPath = Path.Combine(pluginDir ?? string.Empty, VideoFileName);

            // Returns without setting _initialized, so a later Initialize call checks for the file
            // again.
            if (!File.Exists(_videoPath))
            {
                LogWarn($"No se encontró el video traducido: {_videoPath}");
                return;
            }

            CreateRunner();

            if (_runner == null)
            {
                LogErr("No se pudo crear el Coroutine Runner.");
                return;
            }

            SceneManager.sceneLoaded += OnSceneLoaded;
            _initialized = true;
        }

        private static void CreateRunner()
        {
            if (_runner != null)
                return;

            var runnerObject = new GameObject("TexturePatcher.VideoPatcherRunner");
            // Without DontDestroyOnLoad a single-mode scene load would destroy the coroutine host.
            UnityEngine.Object.DontDestroyOnLoad(runnerObject);
            _runner = runnerObject.AddComponent<VideoPatcherRunner>();
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (!_initialized || scene.name != TargetSceneName)
                return;

            // Detaches handlers from the previous player before the flags are reset, so a stale
            // callback cannot mark the new search as done or failed.
            ClearVideoCallbacks();
            _videoReplaced = false;
            _prepareFailed = false;

            StartRetryRoutine(scene);
        }

        private static void StartRetryRoutine(Scene scene)
        {
            if (_runner == null)
                CreateRunner();

            if (_runner == null)
            {
                LogErr("No se pudo crear el Coroutine Runner.");
                return;
            }

            // Only one search runs at a time; reloading the scene restarts it.
            if (_retryCoroutine != null)
            {
                _runner.StopCoroutine(_retryCoroutine);
                _retryCoroutine = null;
            }

            _retryCoroutine = _runner.StartCoroutine(TryReplaceWithRetries(scene));
        }

        private static IEnumerator TryReplaceWithRetries(Scene scene)
        {
            // Skips one frame before the first search.
            yield return null;

            // Up to 20 attempts with 0.5 s realtime pauses: 19 pauses total 9.5 s, plus up to 10 s
            // of waiting for each attempt that starts a Prepare.
            for (int attempt = 0; attempt < 20; attempt++)
            {
                // The handle comparison stops the search once another scene becomes active.
                if (_videoReplaced || !scene.IsValid() || SceneManager.GetActiveScene().handle != scene.handle)
                    break;

                // Clears a failure left by the previous attempt so it does not cut this attempt's
                // wait short.
                _prepareFailed = false;

                bool replaceStarted = TryReplaceFiveSVideo(scene);

                if (replaceStarted)
                {
                    float timer = 0f;

                    while (timer < 10f && !_videoReplaced && !_prepareFailed)
                    {
                        if (!scene.IsValid() || SceneManager.GetActiveScene().handle != scene.handle)
                            break;

                        // Unscaled time keeps the timeout running even when Time.timeScale is 0.
                        timer += Time.unscaledDeltaTime;
                        yield return null;
                    }

                    if (_videoReplaced)
                        break;

                    // After a timeout or failure, the handlers are removed so that the next
                    // ReplaceVideo starts clean.
                    ClearVideoCallbacks();
                }

                if (attempt < 19)
                    yield return new WaitForSecondsRealtime(0.5f);
            }

            // Leaving the scene is not reported; a warning is logged only if the scene is still
            // active.
            if (!_videoReplaced && scene.IsValid() && SceneManager.GetActiveScene().handle == scene.handle)
            {
                LogWarn("No se pudo localizar o reemplazar el VideoPlayer de 5-S.");
            }

            _retryCoroutine = null;
        }

        private static bool TryReplaceFiveSVideo(Scene scene)
        {
            if (!scene.IsValid())
                return false;

            // The player is found by a fixed path: the first object with this name found by the
            // depth-first search, then the direct children Table top, TV and Screen.
            GameObject lobbyInterior = FindSceneObject(scene, "Exit Lobby Interior");
            if (lobbyInterior == null)
                return false;

            Transform tableTop = lobbyInterior.transform.Find("Table top");
            if (tableTop == null)
                return false;

            Transform tv = tableTop.Find("TV");
            if (tv == null)
                return false;

            Transform screen = tv.Find("Screen");
            if (screen == null)
                return false;

            VideoPlayer player = screen.GetComponent<VideoPlayer>();
            // Falls back to any descendant, including inactive ones.
            if (player == null)
                player = screen.GetComponentInChildren<VideoPlayer>(true);
            if (player == null)
                return false;

            // True means Prepare was started, not that playback has begun.
            return ReplaceVideo(player);
        }

        private static bool ReplaceVideo(VideoPlayer player)
        {
            if (_videoReplaced)
                return true;

            if (player == null)
                return false;

            if (string.IsNullOrEmpty(_videoPath) || !File.Exists(_videoPath))
            {
                LogErr($"No se encontró el video traducido: {_videoPath}");
                return false;
            }

            try
            {
                // Removing earlier handlers first keeps them from piling up on a player across
                // retries.
                ClearVideoCallbacks();
                _currentPlayer = player;
                _prepareFailed = false;

                player.Stop();
                player.source = VideoSource.Url;
                player.url = _videoPath;
                // Handlers are attached before Prepare so that a completion or error raised during
                // preparation reaches them.
                player.errorReceived += OnVideoError;
                player.prepareCompleted += OnVideoPrepared;
                player.Prepare();

                return true;
            }
            catch (Exception ex)
            {
                // On an exception the handlers are removed and false is returned, so the coroutine
                // skips the wait and moves on to the next attempt.
                LogErr("Error reemplazando el video de 5-S: " + ex);
                ClearVideoCallbacks();
                return false;
            }
        }

        private static void OnVideoPrepared(VideoPlayer player)
        {
            if (player == null)
                return;

            // Only prepareCompleted is removed here; errorReceived stays attached until
            // ClearVideoCallbacks, so playback errors are still logged.
            player.prepareCompleted -= OnVideoPrepared;

            try
            {
                player.Play();
                _videoReplaced = true;
                Log("Video de 5-S reemplazado correctamente.");
            }
            catch (Exception ex)
            {
                _prepareFailed = true;
                LogErr("Error iniciando la reproducción: " + ex);
            }
        }

        private static void OnVideoError(VideoPlayer player, string message)
        {
            // Errors after a successful replacement are logged but do not count as a failed
            // attempt.
            if (!_videoReplaced)
                _prepareFailed = true;

            LogErr("Error del VideoPlayer: " + message);
        }

        private static void ClearVideoCallbacks()
        {
            if (_currentPlayer == null)
                return;

            _currentPlayer.prepareCompleted -= OnVideoPrepared;
            _currentPlayer.errorReceived -= OnVideoError;
            _currentPlayer = null;
        }

        private static GameObject FindSceneObject(Scene scene, string name)
        {
            // Searches roots in order and each root depth-first; the first match wins.
            foreach (var root in scene.GetRootGameObjects())
            {
                if (root == null)
                    continue;

                if (root.name == name)
                    return root;

                Transform found = FindChildRecursive(root.transform, name);
                if (found != null)
                    return found.gameObject;
            }

            return null;
        }

        /// <summary>
        /// Recursion depth equals the depth of the hierarchy.
        /// </summary>
        private static Transform FindChildRecursive(Transform parent, string name)
        {
            if (parent == null)
                return null;

            if (parent.name == name)
                return parent;

            foreach (Transform child in parent)
            {
                var found = FindChildRecursive(child, name);
                if (found != null)
                    return found;
            }

            return null;
        }

        public static void Shutdown()
        {
            // Does nothing if Initialize never completed.
            if (!_initialized)
                return;

            SceneManager.sceneLoaded -= OnSceneLoaded;

            if (_runner != null && _retryCoroutine != null)
            {
                _runner.StopCoroutine(_retryCoroutine);
                _retryCoroutine = null;
            }

            ClearVideoCallbacks();

            _videoReplaced = false;
            _prepareFailed = false;
            _initialized = false;

            if (_runner != null)
            {
                UnityEngine.Object.Destroy(_runner.gameObject);
                _runner = null;
            }
        }

        /// <summary>
        /// An empty MonoBehaviour that gives the static class a host for StartCoroutine.
        /// </summary>
        private sealed class VideoPatcherRunner : MonoBehaviour
        {
        }
    }
}
