/*
 * Translates the cheat menu's info panel into Spanish. GetCheatName turns a cheat identifier into
 * a Spanish label. The Harmony prefix on CheatsManager.RenderCheatsInfo builds the panel text
 * itself, calling GetCheatName for each active cheat, writes it to CheatsController.cheatsInfo,
 * and then stops the game's own method from running. The two navmesh constants are the warning the
 * prefix prints above the cheat list.
 */
using HarmonyLib;
using System.Collections.Generic;
using UnityEngine;

namespace TexturePatcher
{
    public static class Cheats
    {
        /// <summary>
        /// Matches the identifier exactly and case-sensitively. An identifier with no case,
        /// including null, falls through to default and comes back unchanged, so the panel shows
        /// the raw identifier rather than failing. Adding a translation means adding a case with
        /// the exact identifier string.
        /// </summary>
        public static string GetCheatName(string cheat)
        {
            switch (cheat)
            {
                case "ultrakill.keep-enabled":
                    return "Mantener activo";

                case "ultrakill.spawner-arm":
                    return "Brazo Spawner";

                case "ultrakill.teleport-menu":
                    return "Teletransporte";

                case "ultrakill.full-bright":
                    return "Brillo al máximo";

                case "ultrakill.invincibility":
                    return "Invencibilidad";

                case "ultrakill.noclip":
                    return "Noclip";

                case "ultrakill.flight":
                    return "Volar";

                case "ultrakill.infinite-wall-jumps":
                    return "Saltos de pared infinitos";

                case "ultrakill.no-weapon-cooldown":
                    return "Sin enfriamiento de arma";

                case "ultrakill.infinite-power-ups":
                    return "Potenciadores infinitos";

                case "ultrakill.blind-enemies":
                    return "Enemigos ciegos";

                case "ultrakill.enemy-hate-enemy":
                    return "Los enemigos se atacan entre sí";

                case "ultrakill.enemy-ignore-player":
                    return "Los enemigos ignoran al jugador";

                case "ultrakill.disable-enemy-spawns":
                    return "Desactivar spawn enemigo";

                case "ultrakill.invincible-enemies":
                    return "Enemigos invencibles";

                case "ultrakill.kill-all-enemies":
                    return "Matar a todos los enemigos";

                case "ultrakill.sandbox.quick-save":
                    return "Guardado rápido";

                case "ultrakill.sandbox.quick-load":
                    return "Carga rápida";

                case "ultrakill.sandbox.save-menu":
                    return "Organizar saves";

                case "ultrakill.sandbox.clear":
                    return "Limpiar";

                case "ultrakill.sandbox.rebuild-nav":
                    return "Navegación enemigo";

                case "ultrakill.sandbox.snapping":
                    return "Chasquido";

                case "ultrakill.sandbox.physics":
                    return "Física";

                case "ultrakill.clash-mode":
                    return "Modo Clash";

                case "ultrakill.hide-weapons":
                    return "Ocultar armas";

                case "ultrakill.hide-ui":
                    return "Ocultar UI";

                case "ultrakill.ghost-drone-mode":
                    return "Drones embrujados";

                default:
                    return cheat;
            }
        }
    }

    // ============================================================
    // CHEATS MENU - Completely traduced flow
    // ============================================================
    [HarmonyPatch(typeof(CheatsManager))]
    public static class CheatsManagerPatch
    {
        /// <summary>
        /// Printed in red at the top of the panel while the sandbox navmesh is marked dirty, with
        /// the hint on the next line at size 12.
        /// </summary>
        private const string NavmeshOutdated = "NAVMESH DESACTUALIZADO";
        private const string NavmeshRebuildHint = "(Reconstruir la navegación en el menú de trucos)";

        [HarmonyPatch("RebuildMenu")]
        [HarmonyPostfix]
        public static void RebuildMenu_Postfix()
        {
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas == null) return;

            GameObject viewport =
                canvas.transform
                .Find("Cheat Menu/Cheats Manager/Scroll View/Viewport")?
                .gameObject;

            if (viewport == null) return;
        }

        /// <summary>
        /// Harmony fills ___allRegisteredCheats from the manager's private field of the same name,
        /// using the triple-underscore convention. The text is built in three blocks in fixed
        /// order: the navmesh warning, then the spawner-arm note, then one line per active cheat.
        /// </summary>
        [HarmonyPatch("RenderCheatsInfo")]
        [HarmonyPrefix]
        public static bool RenderCheatsInfo_Prefix(
            CheatsManager __instance,
            Dictionary<string, List<ICheat>> ___allRegisteredCheats)
        {
            var sb = new System.Text.StringBuilder();
            // Check navmesh
            if (MonoSingleton<SandboxNavmesh>.Instance?.isDirty == true)
            {
                // Because of the null-conditional, a missing SandboxNavmesh instance compares as
                // null == true, which is false, so the warning appears only when an instance
                // exists and reports dirty.
                sb.AppendLine(
                    $"<color=red>{NavmeshOutdated}\n" +
                    $"<size=12>{NavmeshRebuildHint}</size></color>\n");
            }
            // This is read by identifier through the manager, independent of the loop below, so
            // the slot note sits above the list whenever the spawner arm cheat is on.
            if (__instance.GetCheatState("ultrakill.spawner-arm"))
            {
                sb.AppendLine("<color=#C2D7FF>Brazo spawner en el slot 6</color>\n");
            }
            // Walks every group and every cheat in dictionary enumeration order and skips inactive
            // ones, so only active cheats get a line.
            foreach (var kvp in ___allRegisteredCheats)
            {
                // Each active cheat becomes a line like "[F] Volar": the bound key uppercased in
                // orange, or a single space between the brackets when ResolveCheatKey gives null
                // or empty, followed by the translated name in white.
                foreach (ICheat cheat in kvp.Value)
                {
                    // Estado activo
                    if (!cheat.IsActive)
                        continue;
                    // Obtener bind
                    string binding = MonoSingleton<CheatBinds>.Instance.ResolveCheatKey(cheat.Identifier);
                    // Normalizar nombre del bind
                    string bindDisplay = string.IsNullOrEmpty(binding) ? " " : binding.ToUpper();
                    // Traducir nombre del truco
                    string translatedName = Cheats.GetCheatName(cheat.Identifier);
                    // Línea del cheat
                    sb.AppendLine($"[<color=orange>{bindDisplay}</color>] <color=white>{translatedName}</color>");
                }
            }
            // Aplicar texto
            MonoSingleton<CheatsController>.Instance.cheatsInfo.text = sb.ToString();
            // Returning false skips the original RenderCheatsInfo, so cheatsInfo holds only the
            // text built here.
            return false;
        }
    }
}
