/*
 * Holds one character's progress inside a game slot: stories keyed by story id, plus position
 * fields. JsonUtility cannot serialize dictionaries, so OnBeforeSerialize copies the stories into
 * the storyValues list. OnAfterDeserialize then rebuilds the dictionary from that list, keying
 * each story by its GetPrimaryKey.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data {

    [System.Serializable]
    public class CharacterSlotData : IScenarioProgress, ISerializationCallbackReceiver, ISerializableScenarioData<int> {
        public int charId;
        public Dictionary<int, StoryData> story;
        public int storyId;
        public int chapterId;
        public int sectionId;
        public int line;

        [SerializeField]
        private List<StoryData> storyValues;

        public CharacterSlotData(int charId) {
            this.charId = charId;
            story = new Dictionary<int, StoryData>();
        }

        /// <summary>
        /// A missing story is created empty on first access and stored, so callers never get null.
        /// The new story also carries this character's id.
        /// </summary>
        public StoryData Story(int storyId) {
            if (!story.ContainsKey(storyId)) {
                story.Add(storyId, new StoryData(charId, storyId));
            }

            return story[storyId];
        }

        public int GetPrimaryKey() {
            return charId;
        }

        public ScenarioProgress GetProgressStatus() {
            return UserScenarioDataUtil.GetProgressStatus(story);
        }

        public void OnBeforeSerialize() {
            storyValues = SerializableScenarioData.ToSerializable(story);
        }

        public void OnAfterDeserialize() {
            story = SerializableScenarioData.FromDeserializable<int, StoryData>(storyValues);
        }
    }
}
