/*
 * Replaces DiscordController.SendActivity with a version that translates the rich presence fields
 * to Spanish before sending them. The prefix rewrites the cached activity's details, state, small
 * image text and large image text. It draws on the difficulty and style maps and on the nested
 * LevelNames lookup of the current scene name, then calls UpdateActivity itself. It returns false
 * on every path, so the game's own SendActivity never runs, whether the update succeeds, is
 * skipped or throws.
 */
using Discord;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TexturePatcher
{
    [HarmonyPatch(typeof(DiscordController), "SendActivity")]
    public static class PatchDiscordActivity
    {
        // ============================================================
        // DICCIONARIOS
        // ============================================================

        private static readonly Dictionary<string, string> DiffNamesMap = new()
        {
            { "HARMLESS", "INOFENSIVO" },
            { "LENIENT", "INDULGENTE" },
            { "STANDARD", "ESTÁNDAR" },
            { "VIOLENT", "VIOLENTO" },
            { "BRUTAL", "BRUTAL" },
            { "ULTRAKILL MUST DIE", "ULTRAKILL DEBE MORIR" }
        };

        /// <summary>
        /// Matched exactly and case-sensitively against the small image text. Text that is not
        /// listed is left as it is.
        /// </summary>
        private static readonly Dictionary<string, string> StyleNamesMap = new()
        {
            { "Destructive", "DESTRUCTIVO" },
            { "Chaotic", "CAÓTICO" },
            { "Brutal", "BRUTAL" },
            { "Anarchic", "ANÁRQUICO" },
            { "Supreme", "SUPREMO" },
            { "SSadistic", "SSÁDICO" },
            { "SSShitstorm", "SSSUBLIME" },
            { "ULTRAKILL", "ULTRAKILL" }
        };

        /// <summary>
        /// Shares its name with TexturePatcher.LevelNames. Inside this class the simple name
        /// resolves to this nested type, which is the one the prefix calls.
        /// </summary>
        public static class LevelNames
        {
            /// <summary>
            /// Keys are lowercase fragments searched for as substrings of the lowercased scene
            /// name, not compared as whole names. Any scene name that contains a key therefore
            /// matches it.
            /// </summary>
            private static readonly Dictionary<string, string> LevelMap = new()
            {
                { "mag.indulgence.thedeathofparadigm", "I-1: LA MUERTE DEL PARADIGMA" },
                { "mag.indulgence.level2", "I-2: SI NO EXISTIERA EL TRUENO" },
                { "mag.indulgence.thehallofpain", "CRÉDITOS" },
                { "raifulostfieldsenvyb", "E-1: DONDE YACÍA EL ORO" },
                { "raifuenvypalaceforbundle", "E-2: PALACIO DE AGUJAS CINERÉS" },
                { "raifucastlemaniacthereal", "E-3: ENROQUE MANÍACO" },
                { "raifueverystarintheskyreal", "E-4: POR CADA ESTRELLA NOCTURNA" },
                { "main menu", "MENÚ PRINCIPAL" },
                { "tutorial", "TUTORIAL" },
                { "endless", "THE CYBER GRIND" },
                { "uk_construct", "SANDBOX" },
                { "creditsmuseum2", "SALON DE LA FAMA: LOS DEVS DE ULTRAKILL" },
                { "0-1", "0-1: EN EL FUEGO" },
                { "0-2", "0-2: LA PICADORA DE CARNE" },
                { "0-3", "0-3: MÁS ABAJO" },
                { "0-4", "0-4: EJÉRCITO DE UNA MÁQUINA" },
                { "0-5", "0-5: CERBERO" },
                { "0-s", "0-S: ALGO MALO" },
                { "1-1", "1-1: CORAZÓN DEL AMANECER" },
                { "1-2", "1-2: EL MUNDO EN LLAMAS" },
                { "1-3", "1-3: SALONES DE RESTOS SAGRADOS" },
                { "1-4", "1-4: CLAIR DE LUNE" },
                { "1-s", "1-S: EL INGENIO" },
                { "2-1", "2-1: EL CORTA LAZOS" },
                { "2-2", "2-2: MUERTE A 20,000 VOLTIOS" },
                { "2-3", "2-3: CERTERO ATAQUE AL CORAZÓN" },
                { "2-4", "2-4: LA CORTE DEL REY CADÁVER" },
                { "2-s", "2-S: UNA CANCIÓN DE AMOR TOTALMENTE IMPERFECTA" },
                { "3-1", "3-1: EL VIENTRE DE LA BESTIA" },
                { "3-2", "3-2: EN CARNE Y HUESO" },
                { "4-1", "4-1: ESCLAVOS DE PODER" },
                { "4-2", "4-2: MALDITO SEA EL SOL" },
                { "4-3", "4-3: UN DISPARO A CIEGAS" },
                { "4-4", "4-4: CLAIR DE SOLEIL" },
                { "4-s", "4-S: LUCHA DE BRANDICOOTS" },
                { "5-1", "5-1: EN EL DESPERTAR DE POSEIDÓN" },
                { "5-2", "5-2: OLAS DE UN MAR SIN ESTRELLAS" },
                { "5-3", "5-3: BARCO DE NECIOS" },
                { "5-4", "5-4: LEVIATÁN" },
                { "5-s", "5-S: SÓLO DIGO MAÑANA" },
                { "6-1", "6-1: LLANTO DEL LLORÓN" },
                { "6-2", "6-2: ESTÉTICAS DEL ODIO" },
                { "7-1", "7-1: JARDÍN DE SENDEROS BIFURCADOS" },
                { "7-2", "7-2: ILUMINA LA NOCHE" },
                { "7-3", "7-3: SIN SONIDO, SIN MEMORIA" },
                { "7-4", "7-4: ...COMO ANTENAS HACIA EL CIELO" },
                { "7-s", "7-S: EL INFIERNO NO TIENE FURIA" },
                { "8-1", "8-1: MARAVILLAS DEL DESGARRO" },
                { "8-2", "8-2: A TRAVÉS DEL ESPEJO" },
                { "8-3", "8-3: BUCLE DE DESINTEGRACIÓN" },
                { "8-4", "8-4: VUELO FINAL" },
                { "p-1", "P-1: ESPÍRITU DE SUPERVIVIENTE" },
                { "p-2", "P-2: EL ESPERAR DEL MUNDO" },
                { "p-3", "P-3: ???" },
                { "9-1", "9-1: ???" },
                { "9-2", "9-2: ???" },
                { "0-e", "0-E: ESTE CALOR, UN CALOR MALIGNO" },
                { "1-e", "1-E: ...Y CAYERON LAS CENIZAS" },
                { "2-e", "2-E: ???" },
                { "3-e", "3-E: ???" },
                { "4-e", "4-E: ???" },
                { "5-e", "5-E: ???" },
                { "6-e", "6-E: ???" },
                { "7-e", "7-E: ???" },
                { "8-e", "8-E: ???" },
                { "9-e", "9-E: ???" },
                { "intermission", "???" },
                { "earlyaccessend", "???" }
            };

            /// <summary>
            /// Null or empty gives Desconocido. Otherwise the name is lowercased with the invariant
            /// culture, and the first key it contains, in dictionary enumeration order, picks the
            /// label. For example, "Endless" becomes "endless" and maps to THE CYBER GRIND. With no
            /// match, the lowercased name itself is returned, so an unknown scene appears in
            /// lowercase.
            /// </summary>
            public static string GetDiscordLevelName(string missionName)
            {
                if (string.IsNullOrEmpty(missionName))
                    return "Desconocido";

                missionName = missionName.ToLowerInvariant();

                foreach (var kvp in LevelMap)
                {
                    if (missionName.Contains(kvp.Key))
                        return kvp.Value;
                }

                return missionName;
            }
        }

        /// <summary>
        /// Harmony injects the controller's private cachedActivity, rankIcons and activityManager
        /// fields by their triple-underscore names. With no activity manager it returns at once and
        /// nothing is sent.
        /// </summary>
        [HarmonyPrefix]
        public static bool SendActivity_Prefix(
            DiscordController __instance,
            Discord.Activity ___cachedActivity,
            RankIcon[] ___rankIcons,
            Discord.ActivityManager ___activityManager)
        {
            if (___activityManager == null)
                return false;

            try
            {
                string currentScene = GetCurrentSceneName();

                // ============================================================
                // DETAILS
                // ============================================================

                if (currentScene != "endless")
                {
                    // Details are split on spaces and only the first two words are used. "STYLE:
                    // 1234" becomes "ESTILO: 1234" and "WAVE: 5" becomes "OLEADA: 5", and any
                    // later words are dropped. Other details, or a single word, pass through
                    // unchanged.
                    string[] detailsParts = ___cachedActivity.Details?.Split(' ');

                    if (detailsParts != null && detailsParts.Length > 1)
                    {
                        if (detailsParts[0] == "STYLE:")
                            ___cachedActivity.Details = "ESTILO: " + detailsParts[1];
                        else if (detailsParts[0] == "WAVE:")
                            ___cachedActivity.Details = "OLEADA: " + detailsParts[1];
                    }
                }
                else
                {
                    // When the scene name is exactly "endless", the details line is blanked
                    // instead of translated.
                    ___cachedActivity.Details = string.Empty;
                }

                // ============================================================
                // STATE
                // ============================================================

                if (currentScene == "Main Menu")
                {
                    // Main Menu gets a fixed label. Elsewhere the state shows the difficulty
                    // stored in the "difficulty" preference, defaulting to index 0.
                    ___cachedActivity.State = "MENÚ PRINCIPAL";
                }
                else
                {
                    // The stored value indexes PresenceController.diffNames directly, so it must
                    // lie within that collection. A name missing from DiffNamesMap is shown
                    // untranslated.
                    int difficultyIndex = MonoSingleton<PrefsManager>.Instance.GetInt("difficulty", 0);

                    string difficultyName =
                        MonoSingleton<PresenceController>.Instance.diffNames[difficultyIndex];

                    if (DiffNamesMap.TryGetValue(difficultyName, out string translatedDifficulty))
                        difficultyName = translatedDifficulty;

                    ___cachedActivity.State = "DIFICULTAD: " + difficultyName;
                }

                // ============================================================
                // SMALL TEXT
                // ============================================================

                string smallText = ___cachedActivity.Assets.SmallText;

                // Null or empty small text is skipped, and known style names are swapped for their
                // Spanish form.
                if (!string.IsNullOrEmpty(smallText))
                {
                    if (StyleNamesMap.TryGetValue(smallText, out string newName))
                        ___cachedActivity.Assets.SmallText = newName;
                }

                // ============================================================
                // LARGE TEXT
                // ============================================================

                ___cachedActivity.Assets.LargeText =
                    LevelNames.GetDiscordLevelName(currentScene);

                // ============================================================
                // UPDATE
                // ============================================================

                ___activityManager.UpdateActivity(___cachedActivity, _ => { });
                // Once the large image text is set from GetDiscordLevelName, the edited activity
                // is sent with an empty callback, so the update's result is ignored.
                return false;
            }
            catch (Exception e)
            {
                // Any exception while building or sending the activity is logged as a warning and
                // the update is abandoned.
                UnityEngine.Debug
                    .LogWarning($"Error en PatchDiscordActivity: {e}");
            }

            // Reached after a caught exception, and the original still does not run.
            return false;
        }

        // ============================================================
        // SCENE NAME
        // ============================================================

        public static string GetCurrentSceneName()
        {
            // Compared against exact names in the prefix and lowercased only inside
            // GetDiscordLevelName.
            return SceneHelper.CurrentScene;
        }
    }
}
