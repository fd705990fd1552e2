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

        internal static Plugin Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
            LoggerInstance = base.Logger;
            LoggerInstance.LogInfo("[TexturePatcher] Plugin iniciado correctamente.");

            // Keeps the plugin object alive across scene loads.
            DontDestroyOnLoad(this.gameObject);

            _harmony = new Harmony("com.seltato.texturepatcher");
            // Patches one class at a time, so a failing target is logged and the remaining classes
            // still get patched.
            ApplyHarmonyPatchesIndividually();

            // A VideoPatcher failure is logged and startup continues.
            try
            {
                VideoPatcher.Initialize();
                LoggerInstance.LogInfo("[TexturePatcher] VideoPatcher inicializado correctamente.");
            }
            catch (Exception ex)
            {
                LoggerInstance.LogError("[TexturePatcher] Error inicializando VideoPatcher:\n" + ex);
            }

            LoggerInstance.LogInfo("[TexturePatcher] Inicialización completada.");
        }

        private void ApplyHarmonyPatchesIndividually()
        {
            var assembly = Assembly.GetExecutingAssembly();

            foreach (Type type in assembly.GetTypes())
            {
                if (type == typeof(Plugin)) continue;

                if (!HasHarmonyPatchAttribute(type)) continue;

                try
                {
                    _harmony.CreateClassProcessor(type).Patch();
                }
                catch (Exception ex)
                {
                    LoggerInstance.LogError($"[TexturePatcher] ERROR en Harmony: {type.FullName}\n{ex}");
                }
            }
        }

        /// <summary>
        /// Only types carrying HarmonyPatch are processed. Nested types count, since GetTypes also
        /// returns them.
        /// </summary>
        private static bool HasHarmonyPatchAttribute(Type type) => type.GetCustomAttributes(typeof(HarmonyPatch), inherit: true).Length > 0;
    }
}
