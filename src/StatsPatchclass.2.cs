using HarmonyLib;
using Sandbox;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(Sandbox.StatsDisplay), "UpdateDisplay")]
    public static class StatsPatchclass
    {
        /// <summary>
        /// Runs after the original UpdateDisplay and overwrites its text with Spanish labels.
        /// </summary>
        [HarmonyPostfix]
        public static void StatsPostfix(Sandbox.StatsDisplay __instance, TMP_Text ___textContent)
        {
            if (SteamController.Instance == null)
                return;

            SandboxStats stats = SteamController.Instance.GetSandboxStats();

            string brushesText = $"TOTAL DE CAJAS CONSTRUIDAS";
            string propsText = $"TOTAL DE ACCESORIOS COLOCADOS";
            string enemiesText = $"TOTAL DE ENEMIGOS GENERADOS";
            string hoursText = $"TIEMPO TOTAL EN SANDBOX";

            // Hours are shown with one decimal, e.g. 3 becomes "3.0h".
            ___textContent.text = $"<color=orange>{stats.brushesBuilt}</color> - {brushesText}\n" +
                                 $"<color=orange>{stats.propsSpawned}</color> - {propsText}\n" +
                                 $"<color=orange>{stats.enemiesSpawned}</color> - {enemiesText}\n" +
                                 $"<color=orange>{stats.hoursSpend:F1}h</color> - {hoursText}\n";
        }
    }
}
