/*
 * Reacts to each scene load by locating the scene's root Canvas and, outside the main menu,
 * relabelling HUD titles through MiscHUDPatch after a short real-time delay. HandleSceneSwitch
 * stops any pending patch coroutine, resets the shared _hudPatched flag, hands the found Canvas
 * back through its ref parameter and schedules PostInitPatches. The coroutine runs on a persistent
 * runner created on first use. After the delay it looks the Canvas up again, so it sees the scene
 * as it stands 0.3 seconds later.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexturePatcher
{
    /// <summary>
    /// A component with no members. It gives the static code a MonoBehaviour on which to start and
    /// stop coroutines.
    /// </summary>
    internal sealed class CoreCoroutineRunner : MonoBehaviour
    {
    }

    public static class Core
    {
        /// <summary>
        /// Reset on each handled scene load and set only after PatchMisc completes without
        /// throwing.
        /// </summary>
        private static bool _hudPatched = false;
        private static CoreCoroutineRunner _runner;
        /// <summary>
        /// Kept so the next scene load can stop a pass that is still waiting. Every exit path of
        /// PostInitPatches clears it.
        /// </summary>
        private static Coroutine _patchCoroutine;

        public static void HandleSceneSwitch(Scene scene, ref GameObject canvas)
        {
            // Stops a delayed pass left over from the previous scene so it cannot run after the
            // scene changes.
            if (_patchCoroutine != null && _runner != null)
            {
                _runner.StopCoroutine(_patchCoroutine);
                _patchCoroutine = null;
            }

            string sceneName = scene.name;

            // Intro and Bootstrap are left alone: the flag is not reset and the canvas ref keeps
            // its previous value.
            if (sceneName == "Intro" || sceneName == "Bootstrap")
                return;

            _hudPatched = false;

            // The ref parameter is overwritten with this result even when it is null.
            GameObject canvasObj = GetInactiveRootObject(scene, "Canvas");
            canvas = canvasObj;

            if (canvasObj == null)
            {
                Debug.LogWarning("[TexturePatcher] Canvas no encontrado.");
                // A missing Canvas still schedules the delayed pass, which searches again once the
                // delay is over.
                StartPostInit(scene);
                return;
            }

            // Main Menu goes to PatchFrontEnd and starts no coroutine. Every other scene gets the
            // delayed HUD pass.
            if (sceneName == "Main Menu")
            {
                PatchFrontEnd(canvasObj);
            }
            else
            {
                StartPostInit(scene);
            }
        }

        private static void StartPostInit(Scene scene)
        {
            // The runner is created once and marked DontDestroyOnLoad so it survives scene
            // changes. Every later pass reuses it.
            if (_runner == null)
            {
                GameObject runnerObj = new GameObject("TexturePatcher.CoreRunner");
                Object.DontDestroyOnLoad(runnerObj);

                _runner = runnerObj.AddComponent<CoreCoroutineRunner>();
            }

            _patchCoroutine = _runner.StartCoroutine(PostInitPatches(scene));
        }

        private static IEnumerator PostInitPatches(Scene scene)
        {
            // WaitForSecondsRealtime counts unscaled time, so the delay still elapses while
            // Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.3f);

            // After the wait the scene may no longer be loaded. In that case, or if the HUD was
            // already patched, the pass ends without touching anything.
            if (_hudPatched || !scene.IsValid() || !scene.isLoaded)
            {
                _patchCoroutine = null;
                yield break;
            }

            GameObject canvasObj = GetInactiveRootObject(scene, "Canvas");

            if (canvasObj == null)
            {
                Debug.LogWarning("[TexturePatcher] Canvas todavía no existe.");
                _patchCoroutine = null;
                yield break;
            }

            // An exception from PatchMisc is logged and leaves _hudPatched false instead of
            // escaping the coroutine.
            try
            {
                Debug.Log("[TexturePatcher] Aplicando MiscHUDPatch.");

                MiscHUDPatch.PatchMisc(canvasObj);

                _hudPatched = true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError("[TexturePatcher] Error parcheando HUD: " + ex);
            }

            _patchCoroutine = null;
        }

        public static void PatchFrontEnd(GameObject frontEnd)
        {
        }

        /// <summary>
        /// Returns the first root object with exactly this name, or null for an invalid or unloaded
        /// scene or when nothing matches. It checks the scene's root list first, then falls back to
        /// Resources.FindObjectsOfTypeAll, which also returns inactive objects. From that list it
        /// keeps only objects with no hide flags, no parent and the same scene handle.
        /// </summary>
        private static GameObject GetInactiveRootObject(Scene scene, string objectName)
        {
            if (!scene.IsValid() || !scene.isLoaded)
                return null;

            // Root normales de la escena
            foreach (GameObject obj in scene.GetRootGameObjects())
            {
                if (obj != null && obj.name == objectName)
                    return obj;
            }

            // Salvaguarda: busca también desactivados no destruidos de esa escena
            GameObject[] all = Resources.FindObjectsOfTypeAll<GameObject>();

            foreach (GameObject obj in all)
            {
                if (obj == null)
                    continue;

                if (obj.hideFlags != HideFlags.None)
                    continue;

                if (obj.transform.parent != null)
                    continue;

                if (obj.scene.handle != scene.handle)
                    continue;

                if (obj.name == objectName)
                    return obj;
            }

            return null;
        }

        /// <summary>
        /// Transform.Find accepts a name or a slash-separated path. A null parent or a missing
        /// child both give null.
        /// </summary>
        public static GameObject GetGameObjectChild(GameObject parent, string childName)
        {
            return parent?.transform.Find(childName)?.gameObject;
        }

        public static TextMeshProUGUI GetTextMeshProUGUI(GameObject obj)
        {
            return obj?.GetComponent<TextMeshProUGUI>();
        }

        public static string GetCurrentSceneName()
        {
            return SceneHelper.CurrentScene;
        }
    }
}
