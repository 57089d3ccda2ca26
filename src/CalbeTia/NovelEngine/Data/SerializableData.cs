/*
 * Helpers shared by the data classes. One rolls child progress up into a single status; the others
 * convert between keyed dictionaries and flat lists for JsonUtility. The list form drops the keys
 * and restores them from each value's GetPrimaryKey, so a value's key field must match its
 * dictionary key. UserCognitoData bundles the global JSON with one JSON string per slot.
 */
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data {

    public class UserScenarioDataUtil {
        /// <summary>
        /// Returns OPEN as soon as any child is open. Otherwise it returns COMPLETE only when every
        /// child is complete, and CLOSE for an empty or mixed set. For example, COMPLETE and CLOSE
        /// give CLOSE, while COMPLETE and OPEN give OPEN.
        /// </summary>
        public static ScenarioProgress GetProgressStatus<T>(Dictionary<int, T> dataList) where T : IScenarioProgress {
            if (dataList.Count == 0) {
                return ScenarioProgress.CLOSE;
            }

            var isCompleted = true;

            foreach (var data in dataList) {
                var status = data.Value.GetProgressStatus();

                if (status == ScenarioProgress.OPEN) {
                    return ScenarioProgress.OPEN;
                }

                if (status != ScenarioProgress.COMPLETE) {
                    isCompleted = false;
                }
            }

            if (isCompleted) {
                return ScenarioProgress.COMPLETE;
            }

            return ScenarioProgress.CLOSE;
        }
    }

    public class SerializableScenarioData {

        public static List<TValue> ToSerializable<TKey, TValue>(Dictionary<TKey, TValue> dataList) where TValue : ISerializableScenarioData<TKey> {
            var values = new List<TValue>(dataList.Count);

            foreach (var data in dataList) {
                values.Add(data.Value);
            }

            return values;
        }

        /// <summary>
        /// Reading Count throws on a null list, so the list field must be present when this is
        /// called.
        /// </summary>
        public static Dictionary<TKey, TValue> FromDeserializable<TKey, TValue>(List<TValue> dataValues) where TValue : ISerializableScenarioData<TKey> {
            var values = new Dictionary<TKey, TValue>(dataValues.Count);

            for (int i = 0; i < dataValues.Count; i++) {
                values.Add(dataValues[i].GetPrimaryKey(), dataValues[i]);
            }

            return values;
        }
    }

    [System.Serializable]
    public class UserCognitoData {
        public string globalData;
        public List<string> gameData = new List<string>();
    }
}
