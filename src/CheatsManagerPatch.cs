/*
 * Harmony patches on CheatsManager that replace the cheats-info HUD text with a Spanish version.
 * The prefix builds the whole text itself and writes it into CheatsController's cheatsInfo label.
 * The text lists, in order, a red outdated-navmesh warning, a note about the spawner arm, and then
 * one line for each active cheat with its resolved key bind.
 */
using HarmonyLib;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(CheatsManager))]
    public static class CheatsManagerPatch
    {
        private const string NavmeshOutdated = "NAVMESH DESACTUALIZADO";
        private const string NavmeshRebuildHint = "(Reconstruir la navegación en el menú de trucos)";

        [HarmonyPatch("RebuildMenu")]
        [HarmonyPostfix]
        public static void RebuildMenu_Postfix()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null)
                return;

            GameObject? cheatMenu = canvas.transform.Find("Cheat Menu/Cheats Manager/Scroll View/Viewport")?.gameObject;
            if (cheatMenu == null)
                return;
        }

        [HarmonyPatch("RenderCheatsInfo")]
        [HarmonyPrefix]
        public static bool RenderCheatsInfo_Prefix(CheatsManager __instance, Dictionary<string, List<ICheat>> ___allRegisteredCheats)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // A missing SandboxNavmesh instance counts as not dirty, so no warning is shown.
            bool dirtyNavmesh = MonoSingleton<SandboxNavmesh>.Instance?.isDirty ?? false;
            if (dirtyNavmesh)
                stringBuilder.AppendLine($"<color=red>{NavmeshOutdated}\n<size=12>{NavmeshRebuildHint}</size></color>\n");

            if (__instance.GetCheatState("ultrakill.spawner-arm"))
            {
                stringBuilder.AppendLine("<color=#C2D7FF>Brazo spawner en el slot 6</color>\n");
            }
            
            foreach (var group in ___allRegisteredCheats)
            {
                foreach (ICheat item in group.Value)
                {
                    if (!item.IsActive) continue;
                    string bind = MonoSingleton<CheatBinds>.Instance.ResolveCheatKey(item.Identifier);
                    // A cheat with no bind gets a single space in its brackets, giving "[ ]". A
                    // bound key is upper-cased.
                    string keyChar = string.IsNullOrEmpty(bind) ? " " : bind.ToUpper();
                    string cheatName = Cheats.GetCheatName(item.Identifier);
                    stringBuilder.AppendLine($"[<color=orange>{keyChar}</color>] <color=white>{cheatName}</color>");
                }
            }

            MonoSingleton<CheatsController>.Instance.cheatsInfo.text = stringBuilder.ToString();
            // Returning false makes Harmony skip the original RenderCheatsInfo, so this text is
            // the only one written.
            return false;
        }
    }
}
