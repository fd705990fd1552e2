/*
 * Turns style bonus ids and texts into the Spanish strings shown on the style HUD. TranslateBonus
 * is the single entry point: it blanks hidden bonuses, adjusts the ULTRA and COUNTER colour
 * prefixes, strips tags to get a lookup key, then tries the id table before the fixed-text table.
 * The GetLocalizedName prefix sends every id through TranslateBonus, writes the result into the
 * HUD's own id-to-name cache and skips the game's method. The AscendRank and DescendRank prefixes
 * clamp the rank index into 0..7 around the change and log any exception; both return void, so the
 * game's methods always run after them.
 */
using HarmonyLib;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace TexturePatcher
{
    /// <summary>
    /// All three tables use OrdinalIgnoreCase, so "ultrakill.HeadShot" and "ultrakill.headshot"
    /// find the same entry and "fall" matches "FALL".
    /// </summary>
    public static class StyleBonusStrings
    {
        // Diccionario de los IDs de los bonos mapeados a nuestras traducciones
        private static Dictionary<string, string> BonusDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ultrakill.airslam", "<color=#00ffff>IMPACTO AÉREO</color>" },
            { "ultrakill.airshot", "<color=#00ffffff>DISPARO AÉREO</color>" },
            { "ultrakill.attripator", "<color=#00ffff>ATRACTOR</color>" },
            { "ultrakill.arsenal", "<color=#00ffff>ARSENAL</color>" },
            { "ultrakill.bigheadshot", "GRAN HEADSHOT" },
            { "ultrakill.bigkill", "GRAN MUERTE" },
            { "ultrakill.bigfistkill", "GOLPE MORTAL" },
            { "ultrakill.bipolar", "ENTRE POLOS" },
            { "ultrakill.cannonballed", "CAÑONAZO" },
            { "ultrakill.cannonballedfrombounce", "<color=green>REMATE</color>" },
            { "ultrakill.cannonboost", "<color=green>CAÑÓN IMPULSADO</color>" },
            { "ultrakill.catapulted", "<color=#00ffff>CATAPULTADO</color>" },
            { "ultrakill.chargeback", "DEVOLUCIÓN" },
            { "ultrakill.compressed", "COMPRIMIDO" },
            { "ultrakill.criticalpunch", "IMPACTO CRÍTICO" },
            { "ultrakill.disrespect", "IRRESPETUOSO" },
            { "ultrakill.doublekill", "<color=orange>DOBLE MUERTE</color>" },
            { "ultrakill.downtosize", "<color=#00ffff>A SU MEDIDA</color>" },
            { "ultrakill.drillpunch", "<color=green>DESATORNILLADO</color>" },
            { "ultrakill.drillpunchkill", "<color=green>TALADRADO</color>" },
            { "ultrakill.enraged", "<color=red>ENFURECIDO</color>" },
            { "ultrakill.exploded", "EXPLOTADO" },
            { "ultrakill.finishedoff", "<color=#00ffff>REMATADO</color>" },
            { "ultrakill.fireworks", "<color=#00ffff>FUEGOS ARTIFICIALES</color>" },
            { "ultrakill.fireworksweak", "<color=#00ffff>MALABARES</color>" },
            { "ultrakill.fistfullofdollar", "<color=#00ffff>INFLACIÓN</color>" },
            { "ultrakill.fried", "INCINERADO" },
            { "ultrakill.friendlyfire", "FUEGO AMIGO" },
            { "ultrakill.groundslam", "PISOTÓN" },
            { "ultrakill.halfoff", "<color=#00ffff>A LA MITAD</color>" },
            { "ultrakill.hammerhitgreen", "CONTUSIÓN" },
            { "ultrakill.hammerhitheavy", "FUERZA BRUTA" },
            { "ultrakill.hammerhitred", "IMPACTO PURO" },
            { "ultrakill.hammerhityellow", "IMPACTO PESADO" },
            { "ultrakill.headshot", "HEADSHOT" },
            { "ultrakill.headshotcombo", "<color=#00ffff>COMBO DE HEADSHOTS</color>" },
            { "ultrakill.homerun", "BATAZO" },
            { "ultrakill.iconoclasm", "ROMPE ÍDOLOS" },
            { "ultrakill.heartbreak", "ROMPE CORAZONES" },
            { "ultrakill.instakill", "<color=green>MUERTE INSTANTÁNEA</color>" },
            { "ultrakill.insurrknockdown", "<color=green>TIEMPO FUERA</color>" },
            { "ultrakill.interruption", "<color=green>INTERRUPCIÓN</color>" },
            { "ultrakill.kill", "MUERTE" },
            { "ultrakill.landyours", "TODA TUYA" },
            { "ultrakill.lightningbolt", "<color=green>PARARRAYOS</color>" },
            { "ultrakill.limbhit", "DESMEMBRADO" },
            { "ultrakill.mauriced", "MAURICIDIO" },
            { "ultrakill.multikill", "<color=orange>MUERTE MÚLTIPLE</color>" },
            { "ultrakill.nailbombed", "BOMBA DE METRALLA" },
            { "ultrakill.nailbombedalive", "<color=grey>METRALLA</color>" },
            { "ultrakill.overkill", "EXAGERADO" },
            { "ultrakill.parry", "<color=green>DESVÍO</color>" },
            { "ultrakill.projectileboost", "<color=green>PROYECTIL IMPULSADO</color>" },
            { "ultrakill.quickdraw", "<color=#00ffff>DESENFUNDE RÁPIDO</color>" },
            { "ultrakill.ricoshot", "<color=#00ffff>REBOTE</color>" },
            { "ultrakill.secret", "<color=#00ffff>SECRETO</color>" },
            { "ultrakill.serve", "<color=#00ffff>SERVIDO</color>" },
            { "ultrakill.strike", "<color=#00ffff>¡CHUZA!</color>" },
            { "ultrakill.splattered", "SALPICADERO" },
            { "ultrakill.triplekill", "<color=orange>TRIPLE MUERTE</color>" },
            { "ultrakill.rocketreturn", "<color=#00FFFF>COHETE DEVUELTO</color>" },
            { "ultrakill.roundtrip", "<color=green>IDA Y VUELTA</color>" },
            { "ultrakill.terminalvelocity", "VELOCIDAD TERMINAL" },
            { "ultrakill.insurrstomp", "PISADO" },
        };

        // Bonos que no deben mostrarse en el HUD
        private static HashSet<string> HiddenBonuses = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ultrakill.drillhit",
            "ultrakill.hammerhit",
            "ultrakill.firehit",
            "ultrakill.shotgunhit",
            "ultrakill.nailhit",
            "ultrakill.explosionhit",
            "ultrakill.zapperhit",
        };

        // Traducciones dinámicas (texto sin colores e inputs que ya vienen en el juego)
        private static Dictionary<string, string> DynamicTranslations = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "CONDUCTOR", "<color=#00ffff>CONDUCCIÓN</color>" },
            { "CRUSHED", "APLASTADO" },
            { "FALL", "CAÍDA" },
            { "FRIED", "INCINERADO" },
            { "GROOVY", "REBANADO" },
            { "GUARD BREAK", "<color=green>GUARDIA ROTA</color>" },
            { "HEAVY LIGHT", "LUZ PESADA" },
            { "MINCED", "PICADO" },
            { "NO-NO", "YOYÓ" },
            { "OUT OF BOUNDS", "FUERA DE LOS LÍMITES" },
            { "RE-NO-NO", "RE-YOYÓ" },
            { "PANCAKED", "APLANADO" },
            { "RICOSHOT", "REBOTE" },
            { "ROADKILL", "ATROPELLADO" },
            { "SCREWED", "PERFORADO" },
            { "SHREDDED", "TRITURADO" },
            { "SLIPPED", "RESBALADO" },
            { "TRAMPLED", "PISOTEADO" },
            { "UNCHAINEDSAW", "MOTOSIERRA LOCA" },
            { "OSHA VIOLATION", "NEGLIGENCIA LABORAL" },
            { "why are you even using this weapon", "¿Por qué estás usando esta arma?" },
            { "why are you even spawning enemies here", "¿Por qué estás generando enemigos?" },
            { "BOILED", "HERVIDO" },
            { "FOR THEE", "PARA VOS" },
            { "LOST", "PERDIDO" },
            { "LONG WAY DOWN", "LARGO CAMINO HACIA ABAJO" },
            { "M.A.D.", "L.O.C.O." },
            { "TRASHED", "BASURA" },
            { "ENVIROKILL", "MUERTE AMBIENTAL" },
            { "SCRONGLED", "LICUADO" },
            { "SCRONGBONGLED", "DESGUAZADO" },
            { "SCRINDONGULODED", "DESINTEGRADO" },
            { "ZAPPED", "ELECTROCUTADO" },
            
            // Variantes especiales de Movimiento de Ajedrez
            { "BISHOP CAPTURE", "<color=green>ALFIL CAPTURADO</color>" },
            { "BISHOP PROMOTION", "<color=green>ASCENSO A ALFIL</color>" },
            { "BLACK WINS", "<color=orange>PIEZAS NEGRAS GANAN</color>" },
            { "BONGCLOUD", "<color=orange>BONGCLOUD</color>" },
            { "CASTLED", "<color=blue>ENROQUE</color>" },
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
            
            // Secretos
            { "STARSTRUCK", "IMPACTO ESTELAR" },
            { "LOST IN SPACE", "PERDIDO EN EL ESPACIO" },
            { "GONE SWIMMING", "A NADAR" },
            { "RAISON D'ETRE", "RAISON D'ETRE" },
            { "HYPERDRATION", "EMPAPADO" },
            { "SLICED", "REBANADO" },
            { "DICED", "DESPEDAZADO" },
            { "THRICED", "TROCEADO" },
            { "LONG HAUL", "LARGO VIAJE" },
            { "DETAINED", "RECLUIDO" },
        };

        /// <summary>
        /// Returns an empty string or some string, never null. For example, "ultrakill.headshot"
        /// has no tags, so the key equals the input and the id table gives "HEADSHOT".
        /// </summary>
        public static string TranslateBonus(string inputBonus)
        {
            // Null and empty both become string.Empty, so the cache in LocalizeStyleHud never
            // receives null from here.
            if (string.IsNullOrEmpty(inputBonus)) return string.Empty;
            // Hidden ids give an empty name instead of a translation; LocalizeStyleHud caches that
            // empty string like any other result.
            if (HiddenBonuses.Contains(inputBonus)) return string.Empty;

            string text = inputBonus;
            // The prefix changes run before the lookup, so the key includes them.
            // "<color=red>COUNTER</color>X" becomes "<color=red>CONTRA</color> X" with the key
            // "CONTRA X". A prefixed text only matches if that full string is a table key;
            // otherwise the input is returned with just the prefix translated and the space added.
            text = text.Replace("<color=orange>ULTRA</color>", "<color=orange>ULTRA</color> ").Replace("<color=red>COUNTER</color>", "<color=red>CONTRA</color> ");

            // Eliminar etiquetas HTML de color para extraer el texto en bruto y buscar en el diccionario
            string plainText = System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", "");

            // The id table is checked first, so if a key were in both tables, the id table's value
            // would win.
            if (BonusDictionary.TryGetValue(plainText, out string translation))
            {
                // A match replaces the whole text, so any colour tags in the input are dropped and
                // only the tags stored in the table value remain.
                text = translation;
            }
            else if (DynamicTranslations.TryGetValue(plainText, out string dynTranslation))
            {
                text = dynTranslation;
            }

            // With no match, the result is the input after the two prefix replacements, with its
            // tags kept. Unknown ids and untranslated texts therefore still show, in their
            // original language.
            return text;
        }
    }

    /// <summary>
    /// Parche para interceptar la obtención de los nombres de bonos del StyleHUD.
    /// Capturamos los IDs originales de los bonos (p.ej. "ultrakill.headshot") y los traducimos.
    /// </summary>
    [HarmonyPatch(typeof(StyleHUD), "GetLocalizedName")]
    public static class LocalizeStyleHud
    {
        /// <summary>
        /// Returning false makes Harmony skip the game's GetLocalizedName, so __result is the only
        /// name the caller gets.
        /// </summary>
        [HarmonyPrefix]
        public static bool GetLocalizedName_Prefix(string id, StyleHUD __instance, Dictionary<string, string> ___idNameDict, ref string __result)
        {
            // Every id is handled here, including ones in no table; those come back unchanged
            // apart from the prefix replacements.
            var translatedName = StyleBonusStrings.TranslateBonus(id);
            // Para mantener el caching del diccionario original del StyleHUD:
            ___idNameDict[id] = translatedName;
            
            // The same string is cached and returned, so later reads from the dictionary match
            // this first call.
            __result = translatedName;
            // Skipping the game's method also skips whatever it would otherwise write into the
            // dictionary for this id.
            return false; // INTERCEPTA Y NO EJECUTA EL MÉTODO ORIGINAL
        }
    }

    /// <summary>
    /// Runs just before the game's AscendRank on the same StyleHUD.
    /// </summary>
    [HarmonyPatch(typeof(StyleHUD), "AscendRank")]
    public static class StyleHUD_AscendRankPatch
    {
        /// <summary>
        /// A void Harmony prefix cannot cancel the game's method, so AscendRank runs whatever
        /// happens here.
        /// </summary>
        [HarmonyPrefix]
        public static void Prefix(StyleHUD __instance)
        {
            try
            {
                // Both indices are clamped to 0..7. With rankIndex 3 they are 3 and 4; with
                // rankIndex 7 the next rank clamps from 8 back to 7.
                int currentRank = UnityEngine.Mathf.Clamp(__instance.rankIndex, 0, 7);
                int nextRank = UnityEngine.Mathf.Clamp(__instance.rankIndex + 1, 0, 7);
                // Equal indices mean rankIndex is already at or above 7; the return only leaves
                // this prefix.
                if (currentRank == nextRank) return;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message only and is not rethrown, so the game's
                // AscendRank still runs.
                UnityEngine.Debug.Log("[TexturePatcher] Error en AscendRankPatch: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// Runs just before the game's DescendRank, in the same way as the ascend prefix.
    /// </summary>
    [HarmonyPatch(typeof(StyleHUD), "DescendRank")]
    public static class StyleHUD_DescendRankPatch
    {
        /// <summary>
        /// As with the ascend prefix, returning void means DescendRank always runs after this.
        /// </summary>
        [HarmonyPrefix]
        public static void Prefix(StyleHUD __instance)
        {
            try
            {
                // For rankIndex 0 the previous rank clamps from -1 back to 0; for rankIndex 5 the
                // indices are 5 and 4.
                int currentRank = UnityEngine.Mathf.Clamp(__instance.rankIndex, 0, 7);
                int previousRank = UnityEngine.Mathf.Clamp(__instance.rankIndex - 1, 0, 7);
                // Equal indices mean rankIndex is already at or below 0; the return only leaves
                // this prefix.
                if (currentRank == previousRank) return;
            }
            catch (Exception ex)
            {
                // Errors are logged with the message text alone and swallowed, so the game's
                // DescendRank still runs.
                UnityEngine.Debug.Log("[TexturePatcher] Error en DescendRankPatch: " + ex.Message);
            }
        }
    }
}
