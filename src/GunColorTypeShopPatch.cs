using HarmonyLib;
using UnityEngine;

namespace TexturePatcher
{
    /// <summary>
    /// Parche que traduce el texto de estado dinámico de los selectores de color.
    /// Este texto notifica al jugador cuántos secretos ha encontrado y cuántos se requieren
    /// para desbloquear cada variante de color.
    /// </summary>
    [HarmonyPatch(typeof(GunColorTypeGetter), "OnEnable")]
    public static class GunColorTypeShopPatch
    {
        [HarmonyPostfix]
        public static void OnEnablePostfix(GunColorTypeGetter __instance, TMPro.TMP_Text[] ___templateTexts)
        {
            // Index 0 is never touched, and indices 1 to 4 must exist in both requiredSecrets and
            // templateTexts. This runs after the original OnEnable, so only locked variants have
            // their text replaced.
            for (int i = 1; i < 5; i++)
            {
                if (GameProgressSaver.GetTotalSecretsFound() < GunColorController.requiredSecrets[i])
                {
                    // Sobrescribimos el texto dinámico de la variante con el formato dinámico en español
                    ___templateTexts[i].text = "ORBES DE ALMA: " + GameProgressSaver.GetTotalSecretsFound().ToString() + " / " + GunColorController.requiredSecrets[i].ToString();
                }
            }
        }
    }
}
