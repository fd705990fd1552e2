/*
 * Rewrites the sandbox statistics panel in Spanish after StatsDisplay.UpdateDisplay runs. It
 * replaces the whole text with four lines built from the SandboxStats returned by SteamController.
 */
using HarmonyLib;
using Sandbox;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(StatsDisplay), "UpdateDisplay")]
    public static class StatsPatchclass
    {
        [HarmonyPostfix]
        public static void StatsPostfix(
        StatsDisplay __instance,
        TMP_Text ___textContent)
        {
            // Without a SteamController instance, the postfix leaves the game's own text in place.
            if (SteamController.Instance == null)
                return;

            SandboxStats stats =
                SteamController.Instance.GetSandboxStats();

            // Textos
            string boxesText = "TOTAL DE CAJAS CONSTRUIDAS";
            string propsText = "TOTAL DE ACCESORIOS COLOCADOS";
            string enemiesText = "TOTAL DE ENEMIGOS GENERADOS";
            string timeText = "TIEMPO TOTAL EN SANDBOX";

            // Each line shows its number in orange before the label. Hours use one decimal place,
            // so 3.14 shows as 3.1h, with the separator following the current culture.
            ___textContent.text =
                $"<color=orange>{stats.brushesBuilt}</color> - {boxesText}\n" +

                $"<color=orange>{stats.propsSpawned}</color> - {propsText}\n" +

                $"<color=orange>{stats.enemiesSpawned}</color> - {enemiesText}\n" +

                $"<color=orange>{stats.hoursSpend:F1}h</color> - {timeText}\n";
        }
    }
}
