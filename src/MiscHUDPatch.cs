using UnityEngine;
using TMPro;

namespace TexturePatcher
{
    public static class MiscHUDPatch
    {
        /// <summary>
        /// Sets the title labels on both alternate HUD variants by fixed child paths. Any missing
        /// step yields null and leaves only that label unchanged, so a renamed object affects only
        /// its own label.
        /// </summary>
        public static void PatchMisc(GameObject canvasObj)
        {
            if (canvasObj == null)
                return;

            GameObject crossHair = GetChild(
                GetChild(
                    GetChild(canvasObj, "Crosshair Filler"),
                    "AltHud"),
                "Filler");

            // The second variant uses children suffixed " (1)" and "RailcannonMeter (2)". Its
            // Speedometer has no suffix.
            GameObject crossHair2 = GetChild(
                GetChild(
                    GetChild(canvasObj, "Crosshair Filler"),
                    "AltHud (2)"),
                "Filler");

            if (crossHair != null)
            {
                SetText(
                    GetChild(GetChild(crossHair, "Health"), "Title"),
                    "SALUD");

                SetText(
                    GetChild(GetChild(crossHair, "Stamina"), "Title"),
                    "RESISTENCIA");

                SetText(
                    GetChild(GetChild(crossHair, "Weapon"), "Title"),
                    "ARMA");

                SetText(
                    GetChild(GetChild(crossHair, "Arm"), "Title"),
                    "BRAZO");

                SetText(
                    GetChild(GetChild(crossHair, "RailcannonMeter (1)"), "Title"),
                    "RAILCANNON");

                SetText(
                    GetChild(GetChild(crossHair, "Speedometer"), "Title"),
                    "VELOCIDAD");
            }

            if (crossHair2 != null)
            {
                SetText(
                    GetChild(GetChild(crossHair2, "Health (1)"), "Title"),
                    "SALUD");

                SetText(
                    GetChild(GetChild(crossHair2, "Stamina (1)"), "Title"),
                    "RESISTENCIA");

                SetText(
                    GetChild(GetChild(crossHair2, "Weapon (1)"), "Title"),
                    "ARMA");

                SetText(
                    GetChild(GetChild(crossHair2, "Arm (1)"), "Title"),
                    "BRAZO");

                SetText(
                    GetChild(GetChild(crossHair2, "RailcannonMeter (2)"), "Title"),
                    "RAILCANNON");

                SetText(
                    GetChild(GetChild(crossHair2, "Speedometer"), "Title"),
                    "VELOCIDAD");
            }
            // Logged even when neither HUD variant was found.
            UnityEngine.Debug.Log("[TexturePatcher] Classic HUD parcheado correctamente.");
        }

        /// <summary>
        /// Null-tolerant, so lookups can be nested without checks in between.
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
        /// Objects without a TextMeshProUGUI are skipped.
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
