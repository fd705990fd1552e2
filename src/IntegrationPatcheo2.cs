/*
 * Two Harmony prefixes that replace game text with Spanish versions. The FinalRank prefix rebuilds
 * the end-of-level extra-info lines, skips the original method and sets the private noRestarts,
 * majorAssists and noDamage flags it receives by reference. The CrateCounter prefix takes over
 * only in one scene. There it turns saved coins into points, credits them, posts a HUD message and
 * clears the counter. In every other scene it lets the original run.
 */
using HarmonyLib;
using System.Text;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(FinalRank), "SetInfo")]
    public static class LocalizeFinalRankInfo
    {
        [HarmonyPrefix]
        public static bool SetInfo_Prefix(int restarts, bool damage, bool majorUsed, bool cheatsUsed, FinalRank __instance, ref bool ___noRestarts, ref bool ___majorAssists, ref bool ___noDamage)
        {
            System.Text.StringBuilder stringBuilder = new StringBuilder();
            // RankBonus starts at 1 and gains one each for taking no damage, using major assists
            // and using cheats, so it ranges from 1 to 4. For example, no damage plus cheats gives
            // 3, which hides the point notes below.
            int RankBonus = 1;
            if (!damage)
                RankBonus++;
            if (majorUsed)
                RankBonus++;
            if (cheatsUsed)
                RankBonus++;

            if (cheatsUsed)
                stringBuilder.AppendLine("- <color=#44FF45>TRUCOS USADOS</color>");

            if (majorUsed)
            {
                stringBuilder.AppendLine("- <color=#4C99E6>AYUDAS MAYORES USADAS</color>");
                ___majorAssists = true;
            }
                
            if (restarts == 0)
            {
                // At 3 or more the line leaves out the +500P note. Below 3 the note appears on an
                // indented second line.
                if (RankBonus >= 3)
                    stringBuilder.AppendLine("+ SIN REINICIOS");
                else
                    stringBuilder.AppendLine("+ SIN REINICIOS\n  (+500<color=orange>P</color>)");
                ___noRestarts = true;
            }
            else
            {
                stringBuilder.AppendLine($"- <color=red>{restarts}</color> REINICIOS");
            }

            if (!damage)
            {
                if (RankBonus >= 3)
                    stringBuilder.AppendLine("+ <color=orange>SIN DAÑOS</color>");
                else
                    stringBuilder.AppendLine("+ <color=orange>SIN DAÑOS</color>\n  (+5,000<color=orange>P</color>)");
                ___noDamage = true;
            }

            // If extraInfo is null, nothing is displayed, but the flags above are still set and
            // the original method is still skipped.
            if (__instance.extraInfo != null)
            {
                __instance.extraInfo.text = stringBuilder.ToString();
            }
            return false;
        }
    }

    [HarmonyPatch(typeof(CrateCounter), "CoinsToPoints")]
    public static class LocalizeCoinTranslation
    {
        /// <summary>
        /// Compared with the active scene's name. In any other scene the original conversion runs.
        /// </summary>
        private const string TargetSceneHash = "388594c020ef7c240afc673f062e6425";

        [HarmonyPrefix]
        public static bool CoinsToPoints_Prefix(CrateCounter __instance, ref int ___savedCoins)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == TargetSceneHash)
            {
                // Each coin is worth 100 points, so 7 coins credit 700.
                int savedPoints = ___savedCoins * 100;
                GameProgressSaver.AddMoney(savedPoints);
                string pointsSplitted = StatsManager.DivideMoney(savedPoints);

                string message = $"<color=grey>TRANSACCIÓN COMPLETA:</color> {___savedCoins} MONEDAS <color=orange>=></color> {pointsSplitted}<color=orange>P</color>";
                MonoSingleton<HudMessageReceiver>.Instance.SendHudMessage(message, "", "", 0, false, false, true);

                // Zeroing the counter after crediting means a later call converts 0 coins rather
                // than the same coins again.
                ___savedCoins = 0;
                return false;
            }
            // Returning true lets Harmony run the original CoinsToPoints.
            return true;
        }
    }
}
