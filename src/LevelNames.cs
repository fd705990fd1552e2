/*
 * Translates level names in save slot rows into Spanish. GetLevelName maps an integer level number
 * to a Spanish title that includes the level code. The nested Harmony postfix on
 * SaveSlotMenu.UpdateSlotState runs after the game fills each slot row and overwrites its state
 * label. The new label combines that title with the slot's difficulty, translated from the English
 * name in PresenceController.diffNames.
 */
using UnityEngine;
using TMPro;
using HarmonyLib;

namespace TexturePatcher
{
    public static class LevelNames
    {
        /// <summary>
        /// 0 is the main menu. 1 to 35 are the main levels in order, for example 6 is 1-1 and 14 is
        /// 3-1. 100 to 109 are 0-E to 9-E, and 666 to 668 are P-1 to P-3. Any other number returns
        /// levelname, which defaults to "None".
        /// </summary>
        public static string GetLevelName(int missionNum, string levelname = "None")
        {
            switch (missionNum)
            {
                case 0:
                    return "MENÚ PRINCIPAL";

                case 1:
                    return "0-1: EN EL FUEGO";

                case 2:
                    return "0-2: LA PICADORA DE CARNE";

                case 3:
                    return "0-3: MÁS ABAJO";

                case 4:
                    return "0-4: EJÉRCITO DE UNA MÁQUINA";

                case 5:
                    return "0-5: CERBERO";

                case 6:
                    return "1-1: CORAZÓN DEL AMANECER";

                case 7:
                    return "1-2: EL MUNDO EN LLAMAS";

                case 8:
                    return "1-3: SALONES DE RESTOS SAGRADOS";

                case 9:
                    return "1-4: CLAIR DE LUNE";

                case 10:
                    return "2-1: EL CORTA LAZOS";

                case 11:
                    return "2-2: MUERTE A 20,000 VOLTIOS";

                case 12:
                    return "2-3: CERTERO ATAQUE AL CORAZÓN";

                case 13:
                    return "2-4: LA CORTE DEL REY CADÁVER";

                case 14:
                    return "3-1: EL VIENTRE DE LA BESTIA";

                case 15:
                    return "3-2: EN CARNE Y HUESO";

                case 16:
                    return "4-1: ESCLAVOS DE PODER";

                case 17:
                    return "4-2: MALDITO SEA EL SOL";

                case 18:
                    return "4-3: UN DISPARO A CIEGAS";

                case 19:
                    return "4-4: CLAIR DE SOLEIL";

                case 20:
                    return "5-1: EN EL DESPERTAR DE POSEIDÓN";

                case 21:
                    return "5-2: OLAS DE UN MAR SIN ESTRELLAS";

                case 22:
                    return "5-3: BARCO DE NECIOS";

                case 23:
                    return "5-4: LEVIATÁN";

                case 24:
                    return "6-1: LLANTO DEL LLORÓN";

                case 25:
                    return "6-2: ESTÉTICAS DEL ODIO";

                case 26:
                    return "7-1: JARDÍN DE SENDEROS BIFURCADOS";

                case 27:
                    return "7-2: ILUMINA LA NOCHE";

                case 28:
                    return "7-3: SIN SONIDO, SIN MEMORIA";

                case 29:
                    return "7-4: ...COMO ANTENAS HACIA EL CIELO";

                case 30:
                    return "8-1: MARAVILLAS DEL DESGARRO";

                case 31:
                    return "8-2: A TRAVÉS DEL ESPEJO";

                case 32:
                    return "8-3: BUCLE DE DESINTEGRACIÓN";

                case 33:
                    return "8-4: VUELO FINAL";

                case 34:
                    return "9-1: ???";

                case 35:
                    return "9-2: ???";

                // SECRETOS

                case 100:
                    return "0-E: ESTE CALOR, UN CALOR MALIGNO";

                case 101:
                    return "1-E: ...Y CAYERON LAS CENIZAS";

                case 102:
                    return "2-E: ???";

                case 103:
                    return "3-E: ???";

                case 104:
                    return "4-E: ???";

                case 105:
                    return "5-E: ???";

                case 106:
                    return "6-E: ???";

                case 107:
                    return "7-E: ???";

                case 108:
                    return "8-E: ???";

                case 109:
                    return "9-E: ???";

                case 666:
                    return "P-1: ESPÍRITU DE SUPERVIVIENTE";

                case 667:
                    return "P-2: EL ESPERAR DEL MUNDO";

                case 668:
                    return "P-3: ???";
            }

            return levelname;
        }

        /// <summary>
        /// Harmony binds targetPanel and data to UpdateSlotState's parameters by name. Running as a
        /// postfix, it replaces whatever the original wrote to stateLabel.
        /// </summary>
        [HarmonyPatch(typeof(SaveSlotMenu))]
        public static class SlotLevelAndDifficultyPatch
        {
            [HarmonyPatch("UpdateSlotState")]
            [HarmonyPostfix]
            public static void UpdateSlotState_Postfix(
                SlotRowPanel targetPanel,
                SaveSlotMenu.SlotData data)
            {
                targetPanel.stateLabel.text =
                    BuildSlotText(
                        data.exists,
                        data.highestLvlNumber,
                        data.highestDifficulty);
            }

            /// <summary>
            /// A slot that does not exist reads SLOT VACÍO. Otherwise the English difficulty name
            /// is swapped for its Spanish form, and any name outside the six cases becomes
            /// DIFICULTAD DESCONOCIDA.
            /// </summary>
            private static string BuildSlotText(
                bool exists,
                int highestLvlNumber,
                int highestDifficulty)
            {
                if (!exists)
                    return "SLOT VACÍO";

                // highestDifficulty is used directly as an index, so it must be a valid index into
                // diffNames.
                string diffText =
                    MonoSingleton<PresenceController>
                    .Instance
                    .diffNames[highestDifficulty];

                // Traducción dificultades
                switch (diffText)
                {
                    case "HARMLESS":
                        diffText = "INOFENSIVO";
                        break;

                    case "LENIENT":
                        diffText = "INDULGENTE";
                        break;

                    case "STANDARD":
                        diffText = "ESTÁNDAR";
                        break;

                    case "VIOLENT":
                        diffText = "VIOLENTO";
                        break;

                    case "BRUTAL":
                        diffText = "BRUTAL";
                        break;

                    case "ULTRAKILL MUST DIE":
                        diffText = "ULTRAKILL DEBE MORIR";
                        break;

                    default:
                        diffText = "DIFICULTAD DESCONOCIDA";
                        break;
                }

                // The difficulty is appended only for level numbers above zero. For example, 14
                // with BRUTAL gives "3-1: EL VIENTRE DE LA BESTIA (BRUTAL)". Level 0 gives "MENÚ
                // PRINCIPAL " with a trailing space, and an unlisted number gives "None " plus the
                // difficulty.
                return
                    GetLevelName(highestLvlNumber)
                    + " " +
                    (highestLvlNumber <= 0
                        ? string.Empty
                        : $"({diffText})");
            }
        }
    }
}
