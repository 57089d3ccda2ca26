/*
 * Defines the save-slot tree. GameData holds character slots, a story holds chapters and branch
 * results, a chapter holds sections, and a section holds read lines and a status. The Chapter and
 * Section accessors create missing nodes on demand and copy the parent ids into them. Progress
 * rolls upward: a section reports its own status, while chapters and stories combine their
 * children through UserScenarioDataUtil. Every dictionary has a private list twin; the
 * serialization callbacks fill and read these lists, because JsonUtility stores only the lists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data {

    /// <summary>
    /// Holds the line numbers already read in a section. SectionData.AddReadLine keeps these
    /// numbers unique.
    /// </summary>
    [System.Serializable]
    public class ReadLinesData {
        public List<int> lines = new List<int>();
    }

    /// <summary>
    /// Stores one branch choice. GetBranchResult returns the result only while enabled is true, and
    /// 0 otherwise.
    /// </summary>
    [System.Serializable]
    public class BranchData : ISerializableScenarioData<string> {
        public string branchId;
        public int result;
        public bool enabled;

        public BranchData(string branchId, int result, bool enabled) {
            this.branchId = branchId;
            this.result = result;
            this.enabled = enabled;
        }

        public string GetPrimaryKey() {
            return branchId;
        }
    }

    [System.Serializable]
    public class StoryData : IScenarioProgress, ISerializationCallbackReceiver, ISerializableScenarioData<int> {
        public int charId;
        public int storyId;
        public Dictionary<int, ChapterData> chapter;
        public Dictionary<string, BranchData> branch;
        /// <summary>
        /// Points added through AddPurchaseFriendly. GetFriendly adds these to the branch points.
        /// </summary>
        public int purchaseFriendly;

        [SerializeField]
        private List<ChapterData> chapterValues;
        [SerializeField]
        private List<BranchData> branchValues;

        public StoryData(int charId, int storyId) {
            this.charId = charId;
            this.storyId = storyId;
            chapter = new Dictionary<int, ChapterData>();
            branch = new Dictionary<string, BranchData>();
            purchaseFriendly = 0;
        }

        public ChapterData Chapter(int chapterId) {
            if (!chapter.ContainsKey(chapterId)) {
                chapter.Add(chapterId, new ChapterData(charId, storyId, chapterId));
            }

            return chapter[chapterId];
        }

        /// <summary>
        /// Replaces any existing entry with a new BranchData instead of editing it. Both result and
        /// enabled are reset, and enabled is true unless a status is passed.
        /// </summary>
        public void SetBranchResult(string branchId, int result, bool status = true) {
            if (branch.ContainsKey(branchId)) {
                branch[branchId] = new BranchData(branchId, result, status);

            } else {
                branch.Add(branchId, new BranchData(branchId, result, status));
            }
        }

        /// <summary>
        /// Changes an existing branch only; an unknown id is ignored and no entry is created.
        /// </summary>
        public void SetBranchStatus(string branchId, bool status) {
            if (branch.ContainsKey(branchId)) {
                branch[branchId].enabled = status;
            }
        }

        /// <summary>
        /// Returns 0 for an unknown branch, for a disabled branch and for a stored result of 0, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public int GetBranchResult(string branchId) {
            if (!branch.ContainsKey(branchId)) {
                return 0;
            }

            return branch[branchId].enabled ? branch[branchId].result : 0;
        }

        public int GetPrimaryKey() {
            return storyId;
        }

        public ScenarioProgress GetProgressStatus() {
            return UserScenarioDataUtil.GetProgressStatus(chapter);
        }

        /// <summary>
        /// Adds the branch total to the purchase points. For example, branch points of 5 plus
        /// purchase points of 3 give 8.
        /// </summary>
        public int GetFriendly() {
            return GetBranchFriendly() + GetPurchaseFriendly();
        }

        public int GetBranchFriendly() {
            return Branch.GetTotalPoint(branch);
        }

        /// <summary>
        /// Adds to the running total with no bounds; a negative value lowers it.
        /// </summary>
        public void AddPurchaseFriendly(int value) {
            purchaseFriendly += value;
        }

        public int GetPurchaseFriendly() {
            return purchaseFriendly;
        }

        /// <summary>
        /// The lists hold values only. Keys come back from each entry's primary key, so the order
        /// of the list does not matter.
        /// </summary>
        public void OnBeforeSerialize() {
            branchValues = SerializableScenarioData.ToSerializable(branch);
            chapterValues = SerializableScenarioData.ToSerializable(chapter);
        }

        /// <summary>
        /// Dictionary.Add throws if two entries in a list share a primary key, for example two
        /// chapters with the same chapterId.
        /// </summary>
        public void OnAfterDeserialize() {
            branch = SerializableScenarioData.FromDeserializable<string, BranchData>(branchValues);
            chapter = SerializableScenarioData.FromDeserializable<int, ChapterData>(chapterValues);
        }
    }

    [System.Serializable]
    public class ChapterData : IScenarioProgress, ISerializationCallbackReceiver, ISerializableScenarioData<int> {
        public int charId;
        public int storyId;
        public int chapterId;
        public Dictionary<int, SectionData> section;

        [SerializeField]
        private List<SectionData> sectionValues;

        public ChapterData(int charId, int storyId, int chapterId) {
            this.charId = charId;
            this.storyId = storyId;
            this.chapterId = chapterId;
            section = new Dictionary<int, SectionData>();
        }

        /// <summary>
        /// On first use, creates a CLOSE section that carries this chapter's character, story and
        /// chapter ids.
        /// </summary>
        public SectionData Section(int sectionId) {
            if (!section.ContainsKey(sectionId)) {
                section.Add(sectionId, new SectionData(charId, storyId, chapterId, sectionId));
            }

            return section[sectionId];
        }

        public int GetPrimaryKey() {
            return chapterId;
        }

        public ScenarioProgress GetProgressStatus() {
            return UserScenarioDataUtil.GetProgressStatus(section);
        }

        public void OnBeforeSerialize() {
            sectionValues = SerializableScenarioData.ToSerializable(section);
        }

        public void OnAfterDeserialize() {
            section = SerializableScenarioData.FromDeserializable<int, SectionData>(sectionValues);
        }
    }

    /// <summary>
    /// Has no dictionary fields, so JsonUtility serializes it directly without callbacks.
    /// </summary>
    [System.Serializable]
    public class SectionData : IScenarioProgress, ISerializableScenarioData<int> {
        public int charId;
        public int storyId;
        public int chapterId;
        public int sectionId;
        public ReadLinesData readLines;
        /// <summary>
        /// Set directly by callers and starts as CLOSE. It is the only progress source for chapter
        /// and story rollups.
        /// </summary>
        public ScenarioProgress status;

        public SectionData(int charId, int storyId, int chapterId, int sectionId) {
            this.charId = charId;
            this.storyId = storyId;
            this.chapterId = chapterId;
            this.sectionId = sectionId;
            readLines = new ReadLinesData();
            status = ScenarioProgress.CLOSE;
        }

        /// <summary>
        /// Skips numbers already present, so the list acts as a set. Both this method and
        /// IsReadLine are linear in the number of read lines.
        /// </summary>
        public void AddReadLine(int line) {
            if (!readLines.lines.Contains(line)) {
                readLines.lines.Add(line);
            }
        }

        public bool IsReadLine(int line) {
            return readLines.lines.Contains(line);
        }

        public int GetPrimaryKey() {
            return sectionId;
        }

        public ScenarioProgress GetProgressStatus() {
            return status;
        }
    }

    [System.Serializable]
    public class GameData : ISerializationCallbackReceiver {
        public int slot;
        public int latestCharId;
        public int friendly;
        public Dictionary<int, CharacterSlotData> character;

        [SerializeField]
        private List<CharacterSlotData> dataValues;
        /// <summary>
        /// Optional hook run by Initialize. UserDataManager.LoadGame calls Initialize only when it
        /// creates a new slot, not when it loads an existing file.
        /// </summary>
        public static System.Action<GameData> Initializer = null;

        public GameData(int slot) {
            this.slot = slot;
            latestCharId = 0;
            character = new Dictionary<int, CharacterSlotData>();
        }

        public void Initialize() {
            if (Initializer != null) {
                Initializer(this);
            }
        }

        /// <summary>
        /// Unlike the other accessors, this one never creates an entry. It throws for an unknown
        /// id, so characters must be added beforehand, for example by the Initializer hook.
        /// </summary>
        public CharacterSlotData Character(int charId) {
            if (!character.ContainsKey(charId)) {
                throw new System.Exception(string.Format("not found character data. charId={0}", charId));
            }

            return character[charId];
        }

        public void OnBeforeSerialize() {
            dataValues = SerializableScenarioData.ToSerializable(character);
        }

        /// <summary>
        /// Rebuilds the dictionary keyed by each slot's charId. A duplicate charId in the list
        /// throws.
        /// </summary>
        public void OnAfterDeserialize() {
            character = SerializableScenarioData.FromDeserializable<int, CharacterSlotData>(dataValues);
        }
    }
}
