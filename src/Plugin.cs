/*
 * BepInEx entry point. On Awake it keeps its object across scene loads and applies the assembly's
 * Harmony patch classes one at a time. It then initializes VideoPatcher and subscribes to
 * sceneLoaded, so every loaded scene is passed to Core.HandleSceneSwitch. VideoPatcher is shut
 * down when the plugin object is destroyed.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexturePatcher
{
    [BepInPlugin("com.seltato.texturepatcher", "Texture Patcher", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        internal static ManualLogSource LoggerInstance;
        private static Harmony _harmony;
        /// <summary>
        /// Receives the Canvas that Core.HandleSceneSwitch finds, through its ref parameter.
        /// </summary>
        private static GameObject _canvas;
        internal static Plugin Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            LoggerInstance = base.Logger;
            LoggerInstance.LogInfo("[TexturePatcher] Plugin iniciado correctamente.");
            DontDestroyOnLoad(this.gameObject);

            // Harmony Patches
            _harmony = new Harmony("com.seltato.texturepatcher");
            ApplyHarmonyPatchesIndividually();
            // A failure in VideoPatcher.Initialize is logged and does not prevent the sceneLoaded
            // subscription below.
            try
            {
                VideoPatcher.Initialize();
                LoggerInstance.LogInfo("[TexturePatcher] VideoPatcher inicializado correctamente.");
            }
            catch (Exception e)
            {
                LoggerInstance.LogError($"[TexturePatcher] Error inicializando VideoPatcher:\n{e}");
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
            LoggerInstance.LogInfo("[TexturePatcher] Inicialización completada.");
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Core.HandleSceneSwitch(scene, ref _canvas);
        }

        private void OnDestroy()
        {
            VideoPatcher.Shutdown();
        }

        /// <summary>
        /// Each type carrying a HarmonyPatch attribute is patched on its own, so a class that fails
        /// is logged and skipped while the remaining classes are still applied.
        /// </summary>
        private void ApplyHarmonyPatchesIndividually()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            foreach (var type in assembly.GetTypes())
            {
                if (type == typeof(Plugin))
                    continue;
                if (!HasHarmonyPatchAttribute(type))
                    continue;
                try
                {
                    _harmony.CreateClassProcessor(type).Patch();
                }
                catch (Exception ex)
                {
                    LoggerInstance.LogError(
                        "[TexturePatcher] ERROR en Harmony: " +
                        $"{type.FullName}\n{ex}"
                    );
                }
            }
        }

        /// <summary>
        /// GetTypes also returns nested types, so a nested patch class such as
        /// SlotLevelAndDifficultyPatch is found and patched on its own.
        /// </summary>
        private static bool HasHarmonyPatchAttribute(Type type)
        {
            return type.GetCustomAttributes(typeof(HarmonyPatch), true).Length > 0;
        }
    }
}
