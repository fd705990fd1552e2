using HarmonyLib;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(Speedometer), "FixedUpdate")]
    public static class SpeedometerPatch
    {
        /// <summary>
        /// Takes over only the non-classic speedometer. The classic one returns true and runs the
        /// original.
        /// </summary>
        [HarmonyPrefix]
        public static bool FixedUpdate_Prefix(ref TimeSince ___lastUpdate, bool ___classicVersion, TextMeshProUGUI ___textMesh, int ___type)
        {
            float speed = 0f;
            string speedUnit = "";
            if (!___classicVersion)
            {
                // A type outside 0–3 leaves the speed at 0 with an empty unit.
                switch (___type)
                {
                    // Type 0 returns without drawing anything.
                    case 0:
                        return false;
                    case 1:
                        speed = MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true).magnitude;
                        speedUnit = "u";
                        break;
                    case 2:
                        // Horizontal speed: velocity with its vertical component removed.
                        speed = Vector3.ProjectOnPlane(MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true), Vector3.up).magnitude;
                        speedUnit = "hu";
                        break;
                    case 3:
                        speed = Mathf.Abs(MonoSingleton<PlayerTracker>.Instance.GetPlayerVelocity(true).y);
                        speedUnit = "vu";
                        break;
                }
                // The text refreshes at most about every 64 ms, while the speed is computed on
                // every step.
                if (___lastUpdate > 0.064f)
                {
                    ___textMesh.text = $"VELOCIDAD: {speed:0.00} {speedUnit}/s";
                    ___lastUpdate = 0f;
                }
                return false;
            }

            else
            {
                return true;
            }
        }
    }
}
