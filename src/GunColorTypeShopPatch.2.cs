using HarmonyLib;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(GunColorTypeGetter), "OnEnable")]
    public static class GunColorTypeShopPatch
    {
        [HarmonyPostfix]
        public static void OnEnablePostfix(GunColorTypeGetter __instance, TMP_Text[] ___templateTexts)
        {
            // Covers indexes 1 to 4 only, so index 0 is never rewritten. Locked entries get "found
            // / required" soul-orb text, and unlocked ones keep the game's text.
            for (int i = 1; i < 5; i++)
            {
                bool enabled = GameProgressSaver.GetTotalSecretsFound() >= GunColorController.requiredSecrets[i];
                if (!enabled)
                    ___templateTexts[i].text = $"ORBES DE ALMA: {GameProgressSaver.GetTotalSecretsFound()} / {GunColorController.requiredSecrets[i]}";
            }
        }
    }
}
