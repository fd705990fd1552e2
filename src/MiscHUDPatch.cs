/*
 * Overwrites the title labels of two alternate HUD panels under the canvas's Crosshair Filler with
 * Spanish text. Each panel, AltHud and AltHud (2), is reached by walking child names. Every title
 * found with a TextMeshProUGUI gets its new text, and any missing link in a path is skipped
 * silently. The success message is logged whenever canvasObj is non-null, even if no label was
 * found.
 */
using UnityEngine;
using TMPro;

namespace TexturePatcher
{
    public static class MiscHUDPatch
    {
        public static void PatchMisc(GameObject canvasObj)
        {
            if (canvasObj == null)
                return;

            // Nesting works because GetChild returns null for a null parent, so a missing
            // Crosshair Filler or AltHud yields null rather than an exception.
            GameObject altHudFiller = GetChild(
                GetChild(
                    GetChild(canvasObj, "Crosshair Filler"),
                    "AltHud"),
                "Filler");

            // The second panel's children carry suffixes such as Health (1) and RailcannonMeter
            // (2), while its Speedometer keeps the plain name.
            GameObject altHud2Filler = GetChild(
                GetChild(
                    GetChild(canvasObj, "Crosshair Filler"),
                    "AltHud (2)"),
                "Filler");

            if (altHudFiller != null)
            {
                SetText(
                    GetChild(GetChild(altHudFiller, "Health"), "Title"),
                    "SALUD");

                SetText(
                    GetChild(GetChild(altHudFiller, "Stamina"), "Title"),
                    "RESISTENCIA");

                SetText(
                    GetChild(GetChild(altHudFiller, "Weapon"), "Title"),
                    "ARMA");

                SetText(
                    GetChild(GetChild(altHudFiller, "Arm"), "Title"),
                    "BRAZO");

                SetText(
                    GetChild(GetChild(altHudFiller, "RailcannonMeter (1)"), "Title"),
                    "RAILCANNON");

                SetText(
                    GetChild(GetChild(altHudFiller, "Speedometer"), "Title"),
                    "VELOCIDAD");
            }

            if (altHud2Filler != null)
            {
                SetText(
                    GetChild(GetChild(altHud2Filler, "Health (1)"), "Title"),
                    "SALUD");

                SetText(
                    GetChild(GetChild(altHud2Filler, "Stamina (1)"), "Title"),
                    "RESISTENCIA");

                SetText(
                    GetChild(GetChild(altHud2Filler, "Weapon (1)"), "Title"),
                    "ARMA");

                SetText(
                    GetChild(GetChild(altHud2Filler, "Arm (1)"), "Title"),
                    "BRAZO");

                SetText(
                    GetChild(GetChild(altHud2Filler, "RailcannonMeter (2)"), "Title"),
                    "RAILCANNON");

                SetText(
                    GetChild(GetChild(altHud2Filler, "Speedometer"), "Title"),
                    "VELOCIDAD");
            }
            UnityEngine.Debug.Log("[TexturePatcher] Classic HUD parcheado correctamente.");
        }

        /// <summary>
        /// Looks up a child through Transform.Find and returns null instead of throwing when the
        /// parent or the child is absent.
        /// </summary>
        private static GameObject GetChild(GameObject parent, string childName)
        {
            if (parent == null)
                return null;

            var child = parent.transform.Find(childName);

            return child != null
                ? child.gameObject
                : null;
        }

        /// <summary>
        /// Does nothing when the object is null or has no TextMeshProUGUI, so labels drawn by other
        /// components keep their text.
        /// </summary>
        private static void SetText(
            GameObject obj,
            string text)
        {
            if (obj == null)
                return;

            var textComponent =
                obj.GetComponent<TextMeshProUGUI>();

            if (textComponent != null)
            {
                textComponent.text = text;
            }
        }
    }
}
