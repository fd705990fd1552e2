using HarmonyLib;

namespace TexturePatcher.TexturePatcher.HarmonyPatches
{
    [HarmonyPatch(typeof(FinalRank), "SetInfo")]
    public static class FinalRank_SetInfo_Patch
    {
        [HarmonyPrefix]
        private static void Prefix(FinalRank __instance)
        {
            // Runs before SetInfo so the original method sees the translated bonus text already in
            // place.
            if (__instance.extraInfo != null)
                __instance.extraInfo.text = StyleBonusStrings.TranslateBonus(__instance.extraInfo.text);
        }
    }
}
