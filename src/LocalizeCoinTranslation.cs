/*
 * Replaces CrateCounter's coin-to-points conversion in one scene with a version that shows a
 * Spanish HUD message. It credits 100 points per saved coin, reports the amount, clears the saved
 * coins and skips the original method.
 */
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(CrateCounter), "CoinsToPoints")]
    public static class LocalizeCoinTranslation
    {
        /// <summary>
        /// Compared with the active scene's name. In any other scene the prefix does nothing and
        /// the original conversion runs.
        /// </summary>
        private const string TargetSceneHash = "388594c020ef7c240afc673f062e6425";

        [HarmonyPrefix]
        public static bool CoinsToPoints_Prefix(CrateCounter __instance, ref int ___savedCoins)
        {
            Scene scene = SceneManager.GetActiveScene();

            if (scene.name == TargetSceneHash)
            {
                // For example, 3 saved coins add 300 points. StatsManager.DivideMoney formats the
                // total for the message.
                int points = ___savedCoins * 100;
                GameProgressSaver.AddMoney(points);
                string pointsText = StatsManager.DivideMoney(points);

                string message = $"<color=grey>TRANSACCIÓN COMPLETA:</color> {___savedCoins} MONEDAS <color=orange>=></color> {pointsText}<color=orange>P</color>";
                MonoSingleton<HudMessageReceiver>.Instance.SendHudMessage(message, "", "", 0, false, false, true);

                // Cleared through the ref so the counter's own field is zeroed, since the original
                // no longer runs.
                ___savedCoins = 0;
                return false;
            }
            return true;
        }
    }
}
