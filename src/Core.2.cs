using System;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexturePatcher
{
    /// <summary>
    /// Entry point on scene change that schedules the HUD label patch.
    /// </summary>
    public static class Core
    {
        private static bool _hudPatched = false;

        public static void HandleSceneSwitch(Scene scene, ref GameObject canvas)
        {
            string sceneName = scene.name;
            // Intro and Bootstrap return before _hudPatched is reset, so the flag keeps its value
            // there.
            if (sceneName == "Intro" || sceneName == "Bootstrap") return;

            _hudPatched = false; // reset cada vez que cambias de escena
            
            GameObject canvasObj = GetInactiveRootObject("Canvas");
            if (canvasObj == null)
            {
                Debug.LogWarning("[TexturePatcher] Canvas no encontrado, reintentando...");
                // Fire-and-forget. The async method catches and logs its own exceptions, so the
                // discarded Task carries none.
                _ = PostInitPatchesAsync();
                return;
            }

            if (sceneName == "Main Menu")
            {
                PatchFrontEnd(canvasObj);
                return;
            }

            // escena normal: aplicar HUD con delay
            _ = PostInitPatchesAsync();
            return;
        }

        /// <summary>
        /// Waits 300 ms before looking for the Canvas. If it is still missing, this logs and gives
        /// up without scheduling another try.
        /// </summary>
        public static async Task PostInitPatchesAsync()
        {
            try
            {
                await Task.Delay(300);

                // Stops a second call in the same scene from patching again. The flag is set only
                // after PatchMisc returns.
                if (_hudPatched)
                    return;

                GameObject? canvasObj = GetInactiveRootObject("Canvas");
                if (canvasObj == null)
                {
                    Debug.LogWarning("[TexturePatcher] Canvas aún no existe (PostInit)");
                    return;
                }
                
                Debug.Log("[TexturePatcher] Aplicando MiscHUDPatch");
                MiscHUDPatch.PatchMisc(canvasObj);
                _hudPatched = true;
            }
            catch (Exception ex)
            {
                Debug.LogError($"[TexturePatcher] Error parcheando HUD:\n{ex}");
            }
        }

        public static void PatchFrontEnd(GameObject frontEnd)
        {
            return;
        }

        /// <summary>
        /// Checks the active scene's roots first. It then falls back to every loaded GameObject,
        /// inactive ones included, limited to roots with HideFlags.None. Returns the first name
        /// match, or null.
        /// </summary>
        private static GameObject? GetInactiveRootObject(string objectName)
        {
            foreach (var obj in SceneManager.GetActiveScene().GetRootGameObjects())
                if (obj.name == objectName) return obj;

            foreach (GameObject obj in Resources.FindObjectsOfTypeAll<GameObject>())
            {
                if (obj.hideFlags == HideFlags.None && obj.transform.parent == null)
                    if (obj.name == objectName)
                    {
                        return obj;
                    }
            }
            return null;
        }

        public static GameObject? GetGameObjectChild(GameObject parent, string childName)
        {
            return parent?.transform.Find(childName)?.gameObject;
        }

        public static TextMeshProUGUI? GetTextMeshProUGUI(GameObject obj)
        {
            return obj?.GetComponent<TextMeshProUGUI>();
        }

        public static string GetCurrentSceneName()
        {
            return SceneHelper.CurrentScene;
        }
    }
}
