using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexturePatcher
{
    /// <summary>
    /// Renames the Title labels in both alternative HUD panels. Called from Core at most once per
    /// scene.
    /// </summary>
    public static class MiscHUDPatch
    {
        public static void PatchMisc(GameObject canvasObj)
        {
            if (canvasObj == null) return;

            // GetChild passes null through, so a missing object anywhere in the path yields null
            // instead of throwing.
            GameObject? fillerLeft  = GetChild(GetChild(GetChild(canvasObj, "Crosshair Filler"), "AltHud"), "Filler");
            // The right panel uses the "(1)"/"(2)" suffixed names, while its Speedometer keeps the
            // plain name.
            GameObject? fillerRight = GetChild(GetChild(GetChild(canvasObj, "Crosshair Filler"), "AltHud (2)"), "Filler");

            // === FILLER IZQUIERDA ===
            if (fillerLeft != null)
            {
                SetText(GetChild(GetChild(fillerLeft, "Health"), "Title"), "SALUD");
                SetText(GetChild(GetChild(fillerLeft, "Stamina"), "Title"), "RESISTENCIA");
                SetText(GetChild(GetChild(fillerLeft, "Weapon"), "Title"), "ARMA");
                SetText(GetChild(GetChild(fillerLeft, "Arm"), "Title"), "BRAZO");
                SetText(GetChild(GetChild(fillerLeft, "RailcannonMeter (1)"), "Title"), "RAILCANNON");
                SetText(GetChild(GetChild(fillerLeft, "Speedometer"), "Title"), "VELOCIDAD");
            }

            // === FILLER DERECHA ===
            if (fillerRight != null)
            {
                SetText(GetChild(GetChild(fillerRight, "Health (1)"), "Title"), "SALUD");
                SetText(GetChild(GetChild(fillerRight, "Stamina (1)"), "Title"), "RESISTENCIA");
                SetText(GetChild(GetChild(fillerRight, "Weapon (1)"), "Title"), "ARMA");
                SetText(GetChild(GetChild(fillerRight, "Arm (1)"), "Title"), "BRAZO");
                SetText(GetChild(GetChild(fillerRight, "RailcannonMeter (2)"), "Title"), "RAILCANNON");
                SetText(GetChild(GetChild(fillerRight, "Speedometer"), "Title"), "VELOCIDAD");
            }

            // Logged even when neither filler was found.
            Debug.Log("[TexturePatcher] Classic HUD parcheado correctamente.");
        }

        private static GameObject? GetChild(GameObject? parent, string childName)
        {
            if (parent == null) return null;
            var t = parent.transform.Find(childName);
            return t != null ? t.gameObject : null;
        }

        /// <summary>
        /// Objects without a TextMeshProUGUI are skipped without a message.
        /// </summary>
        private static void SetText(GameObject? obj, string text)
        {
            if (obj == null) return;
            var tmp = obj.GetComponent<TMPro.TextMeshProUGUI>();
            if (tmp != null) tmp.text = text;
        }
    }
}
