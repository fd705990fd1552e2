using Discord;
using HarmonyLib;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TexturePatcher
{
    /// <summary>
    /// Translates the presence text, then sends the activity itself instead of the original method.
    /// </summary>
    [HarmonyPatch(typeof(DiscordController), "SendActivity")]
    public static class PatchDiscordActivity
    {
        [HarmonyPrefix]
        public static bool SendActivity_MyPatch(DiscordController __instance, Activity ___cachedActivity, RankIcon[] ___rankIcons, ActivityManager ___activityManager)
        {
            // Nothing can be sent without an ActivityManager. False still skips the original.
            if (___activityManager == null)
                return false;

            // Any exception is logged and the original is still skipped, so that call sends no
            // update.
            try
            {
                string sceneName = GetCurrentSceneName();

                if (sceneName != "endless")
                {
                    // Details is split on spaces, e.g. "STYLE: 1200" becomes "ESTILO: 1200". A
                    // single word or any other label is left as it is.
                    string[]? details = ___cachedActivity.Details?.Split(' ');
                    if (details != null && details.Length > 1)
                    {
                        if (details[0] == "STYLE:") ___cachedActivity.Details = $"ESTILO: {details[1]}";
                        else if (details[0] == "WAVE:") ___cachedActivity.Details = $"OLEADA: {details[1]}";
                    };
                }
                else
                {
                    // In the endless scene, Details is cleared instead of translated.
                    ___cachedActivity.Details = string.Empty;
                }

                if (sceneName == "Main Menu")
                {
                    ___cachedActivity.State = "MENÚ PRINCIPAL";
                }
                else
                {
                    var prefsManager = MonoSingleton<PrefsManager>.Instance;
                    var presenceController = MonoSingleton<PresenceController>.Instance;

                    // The stored index goes straight into diffNames. An index outside that array
                    // throws and ends in the catch below.
                    int difficultyIndex = prefsManager.GetInt("difficulty", 0);
                    string difficulty = presenceController.diffNames[difficultyIndex];
                    // Names without a Spanish entry are shown in English.
                    if (DiffNamesMap.TryGetValue(difficulty, out string? value))
                        difficulty = value;

                    ___cachedActivity.State = "DIFICULTAD: " + difficulty;
                }

                // Only exact-case keys of StyleNamesMap are translated. Empty or unknown ranks
                // keep their text.
                string style = ___cachedActivity.Assets.SmallText;
                if (!string.IsNullOrEmpty(style) && StyleNamesMap.TryGetValue(style, out string? styleValue))
                    ___cachedActivity.Assets.SmallText = styleValue;
                
                // Always replaced, including in the main menu.
                ___cachedActivity.Assets.LargeText = LevelNames.GetDiscordLevelName(sceneName);

                // The result of the update is not inspected.
                ___activityManager.UpdateActivity(___cachedActivity, _ => { });
                return false;
            }
            catch (Exception ex)
            {
                Debug.LogWarning($"Error en PatchDiscordActivity: {ex}");
                return false;
            }
        }

        public static string GetCurrentSceneName()
        {
            return SceneHelper.CurrentScene;
        }

        /// <summary>
        /// Keyed by the English names in PresenceController.diffNames. Lookups are case-sensitive.
        /// </summary>
        private static readonly Dictionary<string, string> DiffNamesMap = new Dictionary<string, string>
        {
            { "HARMLESS", "INOFENSIVO" },
            { "LENIENT", "INDULGENTE" },
            { "STANDARD", "ESTÁNDAR" },
            { "VIOLENT", "VIOLENTO" },
            { "BRUTAL", "BRUTAL" },
            { "ULTRAKILL MUST DIE", "ULTRAKILL DEBE MORIR" }
        };

        private static readonly Dictionary<string, string> StyleNamesMap = new Dictionary<string, string>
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
        /// Nested type, separate from TexturePatcher.LevelNames, which maps mission numbers instead
        /// of scene names.
        /// </summary>
        public static class LevelNames
        {
            /// <summary>
            /// Keys are lowercase and matched as substrings of the lowercased scene name, in
            /// enumeration order. The first key found wins, e.g. "Level 1-1" becomes "level 1-1"
            /// and matches "1-1".
            /// </summary>
            private static readonly Dictionary<string, string> LevelMap = new Dictionary<string, string>
            {
                // Secret Missions
                { "mag.indulgence.thedeathofparadigm", "I-1: LA MUERTE DEL PARADIGMA" },
                { "mag.indulgence.level2", "I-2: SI NO EXISTIERA EL TRUENO" },
                { "mag.indulgence.thehallofpain", "CRÉDITOS" },
                { "raifulostfieldsenvyb", "E-1: DONDE YACÍA EL ORO" },
                { "raifuenvypalaceforbundle", "E-2: PALACIO DE AGUJAS CINERÉS" },
                { "raifucastlemaniacthereal", "E-3: ENROQUE MANÍACO" },
                { "raifueverystarintheskyreal", "E-4: POR CADA ESTRELLA NOCTURNA" },

                // Other Prefab Maps
                { "main menu", "MENÚ PRINCIPAL" },
                { "tutorial", "TUTORIAL" },
                { "endless", "THE CYBER GRIND" },
                { "uk_construct", "SANDBOX" },
                { "creditsmuseum2", "SALON DE LA FAMA: LOS DEVS DE ULTRAKILL" },

                // Procedural Missions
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
                { "earlyaccessend", "???" },
            };

            /// <summary>
            /// Null or empty gives "Desconocido". A name that matches no key comes back lowercased,
            /// not in its original case.
            /// </summary>
            public static string GetDiscordLevelName(string missionName)
            {
                if (string.IsNullOrEmpty(missionName))
                    return "Desconocido";

                missionName = missionName.ToLowerInvariant();

                foreach (var entry in LevelMap)
                {
                    if (missionName.Contains(entry.Key))
                        return entry.Value;
                }

                return missionName;
            }
        }
    }
}
