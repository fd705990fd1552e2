using HarmonyLib;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    /// <summary>
    /// Parche para establecer el idioma español en los contadores de velocidad (Speedometer).
    /// </summary>
    [HarmonyPatch(typeof(Speedometer), "FixedUpdate")]
    public static class SpeedometerPatch
    {
        [HarmonyPrefix]
        public static bool FixedUpdate_Prefix(ref TimeSince ___lastUpdate, bool ___classicVersion, TMPro.TextMeshProUGUI ___textMesh, int ___type)
        {
            float speed = 0f;
            string unit = "";
            
            // Si la versión clásica está activa, se mantiene el comportamiento original
            if (___classicVersion)
            {
                // Returning true lets the original FixedUpdate run, so the classic readout keeps
                // its own text.
                return true;
            }

            switch (___type)
            {
                case 0:
                    // Type 0 also skips the original, so nothing is written.
                    return false;
                case 1:
                    speed = MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true).magnitude;
                    unit = "u";
                    break;
                case 2:
                    speed = Vector3.ProjectOnPlane(MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true), Vector3.up).magnitude;
                    unit = "hu";
                    break;
                case 3:
                    speed = Mathf.Abs(MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true).y);
                    unit = "vu";
                    break;
            }
            
            // Actualizar el texto en español una vez cada cierto intervalo de tiempo
            if (___lastUpdate > 0.064f)
            {
                // For example, 12.345 with type 2 shows "VELOCIDAD: 12.35 hu/s", and an unmatched
                // type shows "VELOCIDAD: 0.00 /s".
                ___textMesh.text = string.Format("VELOCIDAD: {0:0.00} {1}/s", speed, unit);
                // Only a write resets the timer, which limits how often the text is rewritten.
                ___lastUpdate = 0f;
            }
            
            return false; // Saltar la implementación nativa que escribe el texto en inglés
        }
    }
}
