/*
 * Holds per-character data kept across all save slots: the character id, which is its dictionary
 * key, and a list of steel ids.
 */
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data {

    [System.Serializable]
    public class CharacterGlobalData : ISerializableScenarioData<int> {
        public int charId;
        public List<string> steelId;

        public CharacterGlobalData(int charId) {
            this.charId = charId;
            steelId = new List<string>();
        }

        /// <summary>
        /// Contains is a linear scan that keeps each id once, so adding the same id again does
        /// nothing.
        /// </summary>
        public void AddSteel(string id) {
            if (steelId.Contains(id)) {
                return;
            }

            steelId.Add(id);
        }

        public int GetPrimaryKey() {
            return charId;
        }
    }
}
