using HarmonyLib;
using System;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    /// <summary>
    /// Parche centralizado para el HUD de las armas de clavos.
    /// Ajusta el texto de munición del Magnet y traduce el texto de estado del Zapper.
    /// </summary>
    [HarmonyPatch(typeof(Nailgun))]
    public static class NailgunPatch
    {
        /// <summary>
        /// Patch para ajustar el tamaño del texto de munición del Nailgun (Magnet).
        /// </summary>
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        public static void NailgunStartPostfix(Nailgun __instance)
        {
            // The name match ignores case, so any nailgun whose object name contains "magnet" gets
            // this font size.
            if (__instance.gameObject.name.ToLower().Contains("magnet"))
            {
                __instance.ammoText.fontSize = 220;
            }
        }

        /// <summary>
        /// Patch que traduce al español los textos de estado de la pistola Zapper, incluyendo su estado de enfriamiento.
        /// </summary>
        [HarmonyPatch("UpdateZapHud")]
        [HarmonyPostfix]
        public static void ZapperPostfix(Nailgun __instance, Zapper ___currentZapper, CameraController ___cc, TMP_Text ___statusText, GameObject ___rechargingOverlay)
        {
            // Si el arma no es el Zapper, no aplicamos las traducciones
            if (!__instance.gameObject.name.ToLower().Contains("zapper")) return;

            // Traduce dinámicamente el texto nativo de recarga del Zapper
            if (___rechargingOverlay != null && ___rechargingOverlay.activeSelf)
            {
                // Passing true also finds text on inactive children, and the first match is
                // overwritten on every call.
                var overlayText = ___rechargingOverlay.GetComponentInChildren<TextMeshProUGUI>(true);
                if (overlayText != null)
                {
                    overlayText.text = "RECARGANDO...";
                }
            }

            // Traduce dinámicamente los estados de la distancia del Zapper al localizador de objetivos
            if (___currentZapper == null)
            {
                // With no zapper attached, the aim is checked with a ray of up to 1000 units
                // against enemies and environment.
                int layerMask = LayerMaskDefaults.Get(LMD.EnemiesAndEnvironment);
                if (Physics.Raycast(___cc.GetDefaultPos(), ___cc.transform.forward, out var hitInfo, 1000f, layerMask))
                {
                    // Only a live enemy with an identifier counts as a target, and colliders on
                    // layers 8 and 24 never do.
                    if (hitInfo.collider.gameObject.layer != 8 && hitInfo.collider.gameObject.layer != 24 && hitInfo.collider.TryGetComponent<EnemyIdentifierIdentifier>(out var enemyIdentifierIdentifier) && enemyIdentifierIdentifier.eid != null && !enemyIdentifierIdentifier.eid.dead)
                    {
                        // Keeps a 5-unit margin: with a maxDistance of 30, "LISTO" shows only
                        // below 25.
                        float readyDistance = __instance.zapper.maxDistance - 5f;
                        ___statusText.text = hitInfo.distance < readyDistance ? "LISTO" : "FUERA DE RANGO";
                    }
                    else
                    {
                        ___statusText.text = "SIN OBJETIVO";
                    }
                }
                else
                {
                    ___statusText.text = "SIN OBJETIVO";
                }
            }
            else if (___currentZapper.distance > ___currentZapper.maxDistance || ___currentZapper.raycastBlocked)
            {
                // A blocked ray takes priority over being out of range.
                ___statusText.text = ___currentZapper.raycastBlocked ? "BLOQUEADO" : "FUERA DE RANGO";
            }
            else
            {
                string prefix = __instance.altVersion ? "" : "DISTANCIA: ";
                // F1 rounds to one decimal using the current culture, so 12.34 gives "12.3".
                ___statusText.text = prefix + ___currentZapper.distance.ToString("F1");
            }
        }
    }
}
