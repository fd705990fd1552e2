/*
 * Replaces parts of the game's style HUD and nailgun HUD through Harmony patches. Style bonus ids
 * go through StyleBonusStrings.TranslateBonus, which hides listed damage ids, matches the rest
 * against a table of ids and a table of display texts, and otherwise returns the input. The
 * StyleHUD prefix sends every localized-name request through that method and stores the result in
 * the HUD's own id cache. The Nailgun patches run after the game's methods: one enlarges the ammo
 * text on magnet variants, the other rewrites the zapper status and recharge texts each time the
 * zap HUD updates.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TexturePatcher
{
    /// <summary>
    /// Sistema de localización dinámico para StyleBonus.
    /// Prioridad: Bonos Ocultos (texto vacío) > Bonos Principales > Traducciones Dinámicas
    /// </summary>
    public static class StyleBonusStrings
    {
        // 1. SECCIÓN PRINCIPAL: Lista de bonificaciones y multiplicadores
        private static Dictionary<string, string> BonusDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"ultrakill.airslam", "<color=#00ffff>GOLPE AÉREO</color>"},
            {"ultrakill.airshot", "<color=#00ffffff>DISPARO AÉREO</color>"},
            {"ultrakill.attripator", "<color=#00ffff>ATRACTIVO</color>"},
            {"ultrakill.arsenal", "<color=#00ffff>ARSENAL</color>"},
            {"ultrakill.bigheadshot", "GRAN HEADSHOT"},
            {"ultrakill.bigkill", "GRAN MUERTE"},
            {"ultrakill.bigfistkill", "GRAN GOLPE"},
            {"ultrakill.bipolar", "BIPOLAR"},
            {"ultrakill.cannonballed", "BOLA DE CAÑÓN"},
            {"ultrakill.cannonballedfrombounce", "<color=green>REBOTE DE CAÑÓN</color>"},
            {"ultrakill.cannonboost", "<color=green>IMPULSO DE CAÑÓN</color>"},
            {"ultrakill.catapulted", "<color=#00ffff>CATAPULTADO</color>"},
            {"ultrakill.chargeback", "CONTRACARGA"},
            {"ultrakill.compressed", "COMPRIMIDO"},
            {"ultrakill.criticalpunch", "GOLPE CRÍTICO"},
            {"ultrakill.disrespect", "FALTA DE RESPETO"},
            {"ultrakill.doublekill", "<color=orange>DOBLE MUERTE</color>"},
            {"ultrakill.downtosize", "<color=#00ffff>A LA MEDIDA</color>"},
            {"ultrakill.drillpunch", "<color=green>GOLPE AL TALADRO</color>"},
            {"ultrakill.drillpunchkill", "<color=green>MUERTE POR TALADRO</color>"},
            {"ultrakill.enraged", "<color=red>ENFURECIDO</color>"},
            {"ultrakill.exploded", "EXPLOTADO"},
            {"ultrakill.finishedoff", "<color=#00ffff>ACABADO</color>"},
            {"ultrakill.fireworks", "<color=#00ffff>FUEGOS ARTIFICIALES</color>"},
            {"ultrakill.fireworksweak", "<color=#00ffff>MALABARES</color>"},
            {"ultrakill.fistfullofdollar", "<color=#00ffff>GOLPE DE DÓLAR</color>"},
            {"ultrakill.fried", "FRITO"},
            {"ultrakill.friendlyfire", "FUEGO AMIGO"},
            {"ultrakill.groundslam", "PISOTÓN"},
            {"ultrakill.halfoff", "<color=#00ffff>DESCUENTO</color>"},
            {"ultrakill.hammerhitgreen", "FUERZA BRUTA"},
            {"ultrakill.hammerhitheavy", "GRAN PISTONAZO"},
            {"ultrakill.hammerhitred", "IMPACTO PURO"},
            {"ultrakill.hammerhityellow", "GOLPE DE PISTÓN"},
            {"ultrakill.headshot", "HEADSHOT"},
            {"ultrakill.headshotcombo", "<color=#00ffff>COMBO DE HEADSHOTS</color>"},
            {"ultrakill.homerun", "BATAZO"},
            {"ultrakill.iconoclasm", "ROMPE ÍDOLOS"},
            {"ultrakill.heartbreak", "ROMPE CORAZONES"},
            {"ultrakill.instakill", "<color=green>MUERTE INSTANTÁNEA</color>"},
            {"ultrakill.insurrknockdown", "<color=green>TIEMPO FUERA</color>"},
            {"ultrakill.interruption", "<color=green>INTERRUPCIÓN</color>"},
            {"ultrakill.kill", "MUERTE"},
            {"ultrakill.landyours", "TODA TUYA"},
            {"ultrakill.lightningbolt", "<color=green>MONTAR EL RAYO</color>"},
            {"ultrakill.limbhit", "GOLPE DE MIEMBROS"},
            {"ultrakill.mauriced", "MAURICIDIO"},
            {"ultrakill.multikill", "<color=orange>MUERTE MÚLTIPLE</color>"},
            {"ultrakill.nailbombed", "BOMBA DE CLAVOS"},
            {"ultrakill.nailbombedalive", "<color=grey>BOMBA DE CLAVOS</color>"},
            {"ultrakill.overkill", "EXAGERAR"},
            {"ultrakill.parry", "<color=green>PARRY</color>"},
            {"ultrakill.projectileboost", "<color=green>IMPULSO DE PROYECTIL</color>"},
            {"ultrakill.quickdraw", "<color=#00ffff>DESENFUNDADO RÁPIDO</color>"},
            {"ultrakill.ricoshot", "<color=#00ffff>RICOSHOT</color>"},
            {"ultrakill.secret", "<color=#00ffff>SECRETO</color>"},
            {"ultrakill.serve", "<color=#00ffff>SERVIDO</color>"},
            {"ultrakill.strike", "<color=#00ffff>STRIKE!</color>"},
            {"ultrakill.splattered", "SALPICADERO"},
            {"ultrakill.triplekill", "<color=orange>MUERTE TRIPLE</color>"},
            {"ultrakill.rocketreturn", "<color=#00FFFF>REGRESO DE COHETE</color>"},
            {"ultrakill.roundtrip", "<color=green>IDA Y VUELTA</color>"},
            {"ultrakill.terminalvelocity", "VELOCIDAD TERMINAL"},
            {"ultrakill.insurrstomp", "PISOTEADO"}
        };

        // 2. SECCIÓN OCULTA: Bonos de daño que se mostrarán en blanco
        private static HashSet<string> HiddenBonuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ultrakill.drillhit",
            "ultrakill.hammerhit",
            "ultrakill.firehit",
            "ultrakill.shotgunhit",
            "ultrakill.nailhit",
            "ultrakill.explosionhit",
            "ultrakill.zapperhit"
        };

        // 3. SECCIÓN DINÁMICA: Traducción de los IDs generados automáticamente según el idioma del juego
        private static Dictionary<string, string> DynamicTranslations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CONDUCTOR", "<color=#00ffff>CONDUCCIÓN</color>" },
            { "CRUSHED", "APLASTADO" },
            { "FALL", "CAÍDA" },
            { "FRIED", "FRITO" },
            { "GROOVY", "REBANADO" },
            { "GUARD BREAK", "<color=green>GUARDIA ROTA</color>" },
            { "HEAVY LIGHT", "LUZ PESADA" },
            { "MINCED", "PICADO" },
            { "NO-NO", "YOYÓ" },
            { "OUT OF BOUNDS", "FUERA DE LOS LÍMITES" },
            { "RE-NO-NO", "RE-YOYÓ" },
            { "PANCAKED", "PANQUEQUE" },
            { "RICOSHOT", "RICOSHOT" },
            { "ROADKILL", "MUERTE EN CARRETERA" },
            { "SCREWED", "PERFORADO" },
            { "SHREDDED", "TRITURADO" },
            { "SLIPPED", "DESPLAZADO" },
            { "TRAMPLED", "PISOTEADO" },
            { "UNCHAINEDSAW", "MOTOSIERRA LOCA" },
            { "OSHA VIOLATION", "NEGLIGENCIA LABORAL" },
            { "why are you even using this weapon", "¿Por qué estás usando esta arma?" },
            { "why are you even spawning enemies here", "¿Por qué estás generando enemigos aquí?" },
            { "BOILED", "HERVIDO" },
            { "FOR THEE", "PARA ÉL" },
            { "LOST", "PERDIDO" },
            { "LONG WAY DOWN", "LARGO CAMINO HACIA ABAJO" },
            { "M.A.D.", "L.O.C.O." },
            { "TRASHED", "BASURA" },
            { "ENVIROKILL", "MUERTE AMBIENTAL" },
            { "SCRONGLED", "LICUADO" },
            { "SCRONGBONGLED", "BATIDO" },
            { "SCRINDONGULODED", "ZUMO" },
            { "ZAPPED", "ELECTROCUTADO" },
            { "BISHOP CAPTURE", "<color=green>ALFIL CAPTURADO</color>" },
            { "BISHOP PROMOTION", "<color=green>ASCENSO A ALFIL</color>" },
            { "BLACK WINS", "<color=orange>PIEZAS NEGRAS GANAN</color>" },
            { "BONGCLOUD", "<color=orange>BONGCLOUD</color>" },
            { "CASTLED", "<color=blue>CASTILLADO</color>" },
            { "EN PASSANT", "<color=blue>EN PASSANT</color>" },
            { "FOOLS MATE", "<color=red>JAQUE AL TONTO</color>" },
            { "KNIGHT CAPTURE", "<color=green>CABALLO CAPTURADO</color>" },
            { "KNIGHT PROMOTION", "<color=green>ASCENSO A CABALLO</color>" },
            { "PAWN CAPTURE", "PEÓN CAPTURADO" },
            { "QUEEN CAPTURE", "<color=red>REINA CAPTURADA</color>" },
            { "QUEEN PROMOTION", "<color=green>ASCENSO A REINA</color>" },
            { "ROOK CAPTURE", "<color=orange>TORRE CAPTURADA</color>" },
            { "ROOK PROMOTION", "<color=green>ASCENSO A TORRE</color>" },
            { "STOP HITTING YOURSELF", "<color=red>DEJA DE GOLPEARTE</color>" },
            { "ULTRAVICTORY", "<color=red>ULTRAVICTORIA</color>" },
            { "WHITE WINS", "<color=orange>PIEZAS BLANCAS GANAN</color>" },
            { "STARSTRUCK", "IMPACTO ESTELAR" },
            { "LOST IN SPACE", "PERDIDO EN EL ESPACIO" },
            { "GONE SWIMMING", "A NADAR" },
            { "RAISON D'ETRE", "RAISON D'ETRE" },
            { "HYPERDRATION", "EMPAPADO" },
            { "SLICED", "REBANADO" },
            { "DICED", "DESPEDAZADO" },
            { "THRICED", "TROCEADO" },
            { "LONG HAUL", "LARGO VIAJE" },
            { "DETAINED", "RECLUIDO" }
        };

        public static string TranslateBonus(string inputBonus)
        {
            // A null or empty id gives an empty string, so the HUD shows nothing instead of
            // throwing.
            if (string.IsNullOrEmpty(inputBonus)) return string.Empty;

            // Hidden ids are checked against the raw input before any tag stripping, and the check
            // ignores case, so "ultrakill.ZapperHit" is also blanked.
            if (HiddenBonuses.Contains(inputBonus))
                return string.Empty;

            string result = inputBonus;

            // Adds a space after a coloured ULTRA prefix and turns a red COUNTER into CONTRA.
            // These edits only reach the output when no table entry matches, because a match
            // replaces the whole string. For example, "<color=red>COUNTER</color>X" with no
            // matching entry comes back as "<color=red>CONTRA</color> X".
            result = result.Replace("<color=orange>ULTRA</color>", "<color=orange>ULTRA</color> ")
                           .Replace("<color=red>COUNTER</color>", "<color=red>CONTRA</color> ");

            // Strips every "<...>" tag so lookups use plain text. For example,
            // "<color=green>PARRY</color>" becomes "PARRY". The added spaces stay, so a stripped
            // ULTRA prefix reads "ULTRA " followed by the rest of the text.
            string cleanText = System.Text.RegularExpressions.Regex.Replace(result, "<[^>]*>", "");

            // The id table is tried first, then the display-text table. Both compare ignoring
            // case, so "fried" finds the "FRIED" entry. A matched entry brings its own colour tags
            // and discards the input's tags.
            if (BonusDictionary.TryGetValue(cleanText, out string foundReplacement))
            {
                result = foundReplacement;
            }
            else if (DynamicTranslations.TryGetValue(cleanText, out foundReplacement))
            {
                result = foundReplacement;
            }

            // Unmatched input is returned with its original tags and only the ULTRA/COUNTER edits
            // applied.
            return result;
        }
    }

    [HarmonyPatch(typeof(StyleHUD), "GetLocalizedName")]
    public static class LocalizeStyleHud
    {
        /// <summary>
        /// Returning false skips the game's GetLocalizedName entirely. The translation is written
        /// into the instance's idNameDict by indexer, overwriting any earlier value. Later reads
        /// from that cache therefore see the Spanish text, or an empty string for hidden ids.
        /// </summary>
        [HarmonyPrefix]
        public static bool GetLocalizedName_Prefix(string id, StyleHUD __instance, Dictionary<string, string> ___idNameDict, ref string __result)
        {
            string translated = StyleBonusStrings.TranslateBonus(id);
            ___idNameDict[id] = translated;
            __result = translated;
            return false;
        }
    }

    /// <summary>
    /// Harmony patch on StyleHUD.AscendRank; its prefix returns void, so the original method always
    /// runs afterwards.
    /// </summary>
    [HarmonyPatch(typeof(StyleHUD), "AscendRank")]
    public static class StyleHUD_AscendRankPatch
    {
        /// <summary>
        /// Both indexes are clamped to 0..7. At rankIndex 7 the next index also clamps to 7, so the
        /// two are equal. Any exception is only logged, so AscendRank still runs.
        /// </summary>
        [HarmonyPrefix]
        public static void Prefix(StyleHUD __instance)
        {
            try
            {
                int oldIndex = Mathf.Clamp(__instance.rankIndex, 0, 7);
                int newIndex = Mathf.Clamp(__instance.rankIndex + 1, 0, 7);

                if (oldIndex == newIndex) return;
            }
            catch (System.Exception ex)
            {
                Debug.Log("[TexturePatcher] Error en AscendRankPatch: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Harmony patch on StyleHUD.DescendRank; like the ascend patch, its void prefix never stops
    /// the original from running.
    /// </summary>
    [HarmonyPatch(typeof(StyleHUD), "DescendRank")]
    public static class StyleHUD_DescendRankPatch
    {
        /// <summary>
        /// Mirror of the ascend prefix. At rankIndex 0 the lower index clamps back to 0. Errors are
        /// logged and swallowed.
        /// </summary>
        [HarmonyPrefix]
        public static void Prefix(StyleHUD __instance)
        {
            try
            {
                int oldIndex = Mathf.Clamp(__instance.rankIndex, 0, 7);
                int newIndex = Mathf.Clamp(__instance.rankIndex - 1, 0, 7);

                if (oldIndex == newIndex) return;
            }
            catch (System.Exception ex)
            {
                Debug.Log("[TexturePatcher] Error en DescendRankPatch: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// The class-level attribute sets the target type; each method below names the Nailgun method
    /// it follows.
    /// </summary>
    [HarmonyPatch(typeof(Nailgun))]
    public static class NailgunPatch
    {
        [HarmonyPatch("Start")]
        [HarmonyPostfix]
        public static void NailgunStartPostfix(Nailgun __instance)
        {
            // The double negation means "the object name contains magnet", ignoring case. Only
            // those nailguns get an ammo font size of 220.
            if (!(__instance.gameObject.name.IndexOf("magnet", StringComparison.OrdinalIgnoreCase) < 0))
            {
                __instance.ammoText.fontSize = 220;
            }
        }

        /// <summary>
        /// As a postfix this runs after UpdateZapHud, so the texts set here replace whatever the
        /// game just wrote. Objects whose name lacks "zapper" are left as the game drew them.
        /// </summary>
        [HarmonyPatch("UpdateZapHud")]
        [HarmonyPostfix]
        public static void ZapperPostfix(Nailgun __instance, Zapper ___currentZapper, CameraController ___cc, TMP_Text ___statusText, GameObject ___rechargingOverlay)
        {
            if (__instance.gameObject.name.IndexOf("zapper", StringComparison.OrdinalIgnoreCase) < 0) return;

            // The recharge label is only rewritten while the overlay is active.
            // GetComponentInChildren(true) also searches inactive children, so a hidden text child
            // is still found.
            if (___rechargingOverlay != null && ___rechargingOverlay.activeSelf)
            {
                TextMeshProUGUI overlayText = ___rechargingOverlay.GetComponentInChildren<TextMeshProUGUI>(true);
                if (overlayText != null)
                {
                    overlayText.text = "RECARGANDO...";
                }
            }

            // With no zapper attached, the method reports whether one could attach. It casts a ray
            // of unlimited length from the camera's default position along its forward axis,
            // against enemies and environment.
            if (___currentZapper == null)
            {
                int layerMask = (int)LayerMaskDefaults.Get(LMD.EnemiesAndEnvironment);
                RaycastHit rh;
                if (Physics.Raycast(___cc.GetDefaultPos(), ___cc.transform.forward, out rh, float.PositiveInfinity, layerMask))
                {
                    // A hit counts as a target only if it is on neither of the two excluded
                    // layers, carries an EnemyIdentifierIdentifier, and points to a living enemy.
                    // Any other hit falls through to "SIN OBJETIVO".
                    if (rh.collider.gameObject.layer != 8 && rh.collider.gameObject.layer != 24 && rh.collider.TryGetComponent<EnemyIdentifierIdentifier>(out var eidIdentifier) && eidIdentifier.eid != null && !eidIdentifier.eid.dead)
                    {
                        // Readiness uses a 5-unit margin inside the zapper's range. With
                        // maxDistance 30, a hit at 24.9 shows "LISTO" and one at 25 shows "FUERA
                        // DE RANGO". If the zapper field is null the limit is 0, so every hit
                        // reads out of range.
                        float maxDistance = __instance.zapper != null ? __instance.zapper.maxDistance - 5f : 0f;
                        ___statusText.text = rh.distance < maxDistance ? "LISTO" : "FUERA DE RANGO";
                    }
                    else
                    {
                        ___statusText.text = "SIN OBJETIVO";
                    }
                }
                else
                {
                    // The ray met nothing on the mask.
                    ___statusText.text = "SIN OBJETIVO";
                }
            }
            else if (___currentZapper.distance > ___currentZapper.maxDistance || ___currentZapper.raycastBlocked)
            {
                // When the zapper is both blocked and beyond range, "BLOQUEADO" wins because
                // raycastBlocked is tested first.
                ___statusText.text = ___currentZapper.raycastBlocked ? "BLOQUEADO" : "FUERA DE RANGO";
            }
            else
            {
                // The alt version drops the label and shows only the number. F1 rounds to one
                // decimal, so a distance of 12.345 reads "DISTANCIA: 12.3", or "12.3" on the alt
                // version.
                string pre = __instance.altVersion ? string.Empty : "DISTANCIA: ";
                ___statusText.text = string.Format("{0}{1:F1}", pre, ___currentZapper.distance);
            }
        }
    }
}
