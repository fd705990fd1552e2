/*
 * Maps mission numbers to Spanish level titles and uses them, together with a Spanish difficulty
 * name, to rewrite each save slot's status label. After SaveSlotMenu.UpdateSlotState runs, the
 * postfix replaces the panel's state label with text built from the slot data. If no save exists,
 * that text marks the slot as empty. Otherwise it gives the title of the highest level reached
 * and, for any level above 0, the difficulty in parentheses. The difficulty name is read from
 * PresenceController's diffNames and translated by matching its English text.
 */
using HarmonyLib;

namespace TexturePatcher
{
    public static class LevelNames
    {
        /// <summary>
        /// Numbers 0 to 35 are the main menu and the numbered levels in order, 100 to 109 the E
        /// levels, and 666 to 668 the P levels. Any other number returns levelname, which defaults
        /// to "None". For example, 14 gives "3-1: EL VIENTRE DE LA BESTIA".
        /// </summary>
        public static string GetLevelName(int missionNum, string levelname = "None")
        {
            switch (missionNum)
            {
                case 0: return "MENÚ PRINCIPAL";
                case 1: return "0-1: EN EL FUEGO";
                case 2: return "0-2: LA PICADORA DE CARNE";
                case 3: return "0-3: MÁS ABAJO";
                case 4: return "0-4: EJÉRCITO DE UNA MÁQUINA";
                case 5: return "0-5: CERBERO";
                case 6: return "1-1: CORAZÓN DEL AMANECER";
                case 7: return "1-2: EL MUNDO EN LLAMAS";
                case 8: return "1-3: SALONES DE RESTOS SAGRADOS";
                case 9: return "1-4: CLAIR DE LUNE";
                case 10: return "2-1: EL CORTA LAZOS";
                case 11: return "2-2: MUERTE A 20,000 VOLTIOS";
                case 12: return "2-3: CERTERO ATAQUE AL CORAZÓN";
                case 13: return "2-4: LA CORTE DEL REY CADÁVER";
                case 14: return "3-1: EL VIENTRE DE LA BESTIA";
                case 15: return "3-2: EN CARNE Y HUESO";
                case 16: return "4-1: ESCLAVOS DE PODER";
                case 17: return "4-2: MALDITO SEA EL SOL";
                case 18: return "4-3: UN DISPARO A CIEGAS";
                case 19: return "4-4: CLAIR DE SOLEIL";
                case 20: return "5-1: EN EL DESPERTAR DE POSEIDÓN";
                case 21: return "5-2: OLAS DE UN MAR SIN ESTRELLAS";
                case 22: return "5-3: BARCO DE NECIOS";
                case 23: return "5-4: LEVIATÁN";
                case 24: return "6-1: LLANTO DEL LLORÓN";
                case 25: return "6-2: ESTÉTICAS DEL ODIO";
                case 26: return "7-1: JARDÍN DE SENDEROS BIFURCADOS";
                case 27: return "7-2: ILUMINA LA NOCHE";
                case 28: return "7-3: SIN SONIDO, SIN MEMORIA";
                case 29: return "7-4: ...COMO ANTENAS HACIA EL CIELO";
                case 30: return "8-1: MARAVILLAS DEL DESGARRO";
                case 31: return "8-2: A TRAVÉS DEL ESPEJO";
                case 32: return "8-3: BUCLE DE DESINTEGRACIÓN";
                case 33: return "8-4: VUELO FINAL";
                case 34: return "9-1: ???";
                case 35: return "9-2: ???";

                // Secret missions
                case 100: return "0-E: ESTE CALOR, UN CALOR MALIGNO";
                case 101: return "1-E: ...Y CAYERON LAS CENIZAS";
                case 102: return "2-E: ???";
                case 103: return "3-E: ???";
                case 104: return "4-E: ???";
                case 105: return "5-E: ???";
                case 106: return "6-E: ???";
                case 107: return "7-E: ???";
                case 108: return "8-E: ???";
                case 109: return "9-E: ???";

                case 666: return "P-1: ESPÍRITU DE SUPERVIVIENTE";
                case 667: return "P-2: EL ESPERAR DEL MUNDO";
                case 668: return "P-3: ???";

                default: return levelname;
            }
        }

        /// <summary>
        /// Nested inside LevelNames, but it patches SaveSlotMenu on its own through its
        /// HarmonyPatch attributes.
        /// </summary>
        [HarmonyPatch(typeof(SaveSlotMenu))]
        public static class SlotLevelAndDifficultyPatch
        {
            [HarmonyPostfix]
            [HarmonyPatch("UpdateSlotState")]
            public static void UpdateSlotState_Postfix(SlotRowPanel targetPanel, SaveSlotMenu.SlotData data)
            {
                // Runs after the original method, so the label the game set is overwritten each
                // time a slot's state is updated.
                targetPanel.stateLabel.text = BuildSlotText(data.exists, data.highestLvlNumber, data.highestDifficulty);
            }

            private static string BuildSlotText(bool exists, int highestLvlNumber, int highestDifficulty)
            {
                if (!exists)
                    return "SLOT VACÍO";

                PresenceController presenceController = MonoSingleton<PresenceController>.Instance;
                // highestDifficulty is used directly as an index into diffNames, so it must lie
                // within that array's bounds.
                string difficulty = presenceController.diffNames[highestDifficulty];
                switch(difficulty)
                {
                    case "HARMLESS": difficulty = "INOFENSIVO"; break;
                    case "LENIENT": difficulty = "INDULGENTE"; break;
                    case "STANDARD": difficulty = "ESTÁNDAR"; break;
                    case "VIOLENT": difficulty = "VIOLENTO"; break;
                    case "BRUTAL": difficulty = "BRUTAL"; break;
                    case "ULTRAKILL MUST DIE": difficulty = "ULTRAKILL DEBE MORIR"; break;
                    // Any name not listed above shows as the unknown-difficulty text.
                    default: difficulty = "DIFICULTAD DESCONOCIDA"; break;
                }


                // No level name is passed, so an unmapped number yields "None".
                string levelName = LevelNames.GetLevelName(highestLvlNumber);
                // Only levels above 0 show a difficulty. For example, 0 gives "MENÚ PRINCIPAL "
                // with a trailing space, while 6 with a STANDARD difficulty gives "1-1: CORAZÓN
                // DEL AMANECER (ESTÁNDAR)".
                return $"{levelName} {(highestLvlNumber > 0 ? $"({difficulty})" : string.Empty)}";
            }
        }
    }
}
