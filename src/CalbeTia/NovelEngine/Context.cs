/*
 * Carries the state of one script playback: the parsed lines, the current line and line count, a
 * command history, UI and effect state, label positions and name plate text. The constructor
 * derives the line count and label table from the script data. The read-line helpers and the
 * Story, Chapter and Section properties walk userData through the stored story, chapter and
 * section ids.
 */
using System.Collections.Generic;
using CalbeTia.NovelEngine.Data;

namespace CalbeTia.NovelEngine
{
    public class Context
    {
        /// <summary>
        /// 現在のスクリプトデータ
        /// </summary>
        public List<string[]> scriptData;

        /// <summary>
        /// 現在のスクリプトデータの最大行数
        /// </summary>
        public int totalLine;

        /// <summary>
        /// 現在の再生行
        /// </summary>
        public int currentLine;

        /// <summary>
        /// コマンド文字列格納
        /// </summary>
        public CommandHistory history;

        public CurrentData current;

        /// <summary>
        /// 表示メッセージ配列
        /// </summary>
        public List<int> messageList = new List<int>();

        public int charId;

        public int storyId;

        public int chapterId;

        public int sectionId;

        public int uppedFriendly;

        public Dictionary<string, int> labelList = new Dictionary<string, int>();

        public string namePlate;

        public string nextNamePlate;

        /// <summary>
        /// ユーザーデータ
        /// </summary>
        public CharacterSlotData userData;

        public Context(int charId, int storyId, int chapterId, int sectionId, List<string[]> data, CharacterSlotData userData)
        {
            this.charId = charId;
            this.storyId = storyId;
            this.chapterId = chapterId;
            this.sectionId = sectionId;
            this.scriptData = data;
            this.userData = userData;

            this.currentLine = 0;
            // totalLine is read once from data.Count, so it does not follow later changes to
            // scriptData.
            this.totalLine = data.Count;
            // The label table is built once from the full script data at construction.
            this.labelList = Command.Label.Collect(data);

            history = new CommandHistory();
            current = new CurrentData();
            namePlate = string.Empty;
            nextNamePlate = string.Empty;
        }

        public bool isComplete
        {
            get
            {
                // Playback counts as complete once currentLine reaches totalLine, so an empty
                // script is complete at once.
                return currentLine >= totalLine;
            }
        }

        public bool IsReadLine(int line)
        {
            // Read state lives on the section object, so each section keeps its own set of read
            // line numbers.
            return userData.Story(storyId).Chapter(chapterId).Section(sectionId).IsReadLine(line);
        }

        public void AddReadLine(int line)
        {
            userData.Story(storyId).Chapter(chapterId).Section(sectionId).AddReadLine(line);
        }

        public StoryData Story
        {
            get {
                return userData.Story(storyId);
            }
        }

        public ChapterData Chapter
        {
            get {
                return userData.Story(storyId).Chapter(chapterId);
            }
        }

        public SectionData Section
        {
            get {
                return userData.Story(storyId).Chapter(chapterId).Section(sectionId);
            }
        }
    }
}
