/*
 * Replaces FinalRank.SetInfo with a version that writes the end-of-level bonus and penalty lines
 * in Spanish. It sets the instance's noRestarts, majorAssists and noDamage fields through Harmony
 * ref parameters and then skips the original.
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
        public static bool SetInfo_Prefix(
            int restarts,
            bool damage,
            bool majorUsed,
            bool cheatsUsed,
            FinalRank __instance,
            ref bool ___noRestarts,
            ref bool ___majorAssists,
            ref bool ___noDamage)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Starts at 1 and rises once each for no damage, major assists and cheats, so it
            // ranges from 1 to 4. At 3 or more, the no-restarts and no-damage lines omit their
            // point amounts. For example, no damage plus cheats gives 3, so both lines show
            // without points.
            int bonusCount = 1;
            if (!damage) bonusCount++;
            if (majorUsed) bonusCount++;
            if (cheatsUsed) bonusCount++;
            // The cheats and major-assists lines come first, each with a minus sign, ahead of the
            // restarts and damage lines.
            if (cheatsUsed)
            {
                stringBuilder.AppendLine("- <color=#44FF45>TRUCOS USADOS</color>");
            }
            if (majorUsed)
            {
                stringBuilder.AppendLine("- <color=#4C99E6>AYUDAS MAYORES USADAS</color>");
                ___majorAssists = true;
            }
            if (restarts == 0)
            {
                // 1. Sin reinicios
                if (bonusCount >= 3)
                {
                    stringBuilder.AppendLine("+ SIN REINICIOS");
                }
                else
                {
                    stringBuilder.AppendLine($"+ SIN REINICIOS\n  (+500<color=orange>P</color>)");
                }

                // These flags are only ever set to true here and never cleared, so a field that is
                // already true stays true.
                ___noRestarts = true;
            }
            else
            {
                stringBuilder.AppendLine($"- <color=red>{restarts}</color> REINICIOS");
            }
            if (!damage)
            {
                // 2. Sin daños
                if (bonusCount >= 3)
                {
                    stringBuilder.AppendLine("+ <color=orange>SIN DAÑOS</color>");
                }
                else
                {
                    stringBuilder.AppendLine($"+ <color=orange>SIN DAÑOS</color>\n  (+5,000<color=orange>P</color>)");
                }

                ___noDamage = true;
            }
            // Without extraInfo the built text is discarded, but the flags have already been set
            // and the original is still skipped.
            if (__instance.extraInfo != null)
            {
                __instance.extraInfo.text = stringBuilder.ToString();
            }
            return false;
        }
    }
}
