/*
 * Harmony prefix that, before FinalRank.SetInfo runs, replaces a non-null extraInfo label's text
 * with StyleBonusStrings.TranslateBonus applied to that text.
 */
using HarmonyLib;

namespace TexturePatcher.TexturePatcher.HarmonyPatches
{
    [HarmonyPatch(typeof(FinalRank), nameof(FinalRank.SetInfo))]
    public static class FinalRank_SetInfo_Patch
    {
        [HarmonyPrefix]
        private static void Prefix(FinalRank __instance)
        {
            if (__instance.extraInfo != null)
                __instance.extraInfo.text = StyleBonusStrings.TranslateBonus(__instance.extraInfo.text);
        }
    }
}
