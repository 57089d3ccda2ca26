/*
 * Builds a sample GameData with three characters and some partly read sections. It serializes the
 * data with JsonUtility and appends the JSON text to a fixed log file.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine.Data {

    class DataTest {
        public DataTest() {
        }

        /// <summary>
        /// AppendAllText creates the file if it is missing and adds to it otherwise, so output from
        /// repeated runs piles up.
        /// </summary>
        private static void Write(string s) {
            var path = "D:\\workspace\\output.log";

            System.IO.File.AppendAllText(path, s + "\n");
        }

        public static void DoTest() {
            Debug.logger.Log("@@@ debug");

            var gameData = new GameData(1);
            gameData.character.Add(1, new CharacterSlotData(1));
            gameData.character.Add(2, new CharacterSlotData(2));
            gameData.character.Add(3, new CharacterSlotData(3));

            // Character(1) throws unless that key was added above. Story, Chapter and Section
            // create their entries on demand.
            var charData = gameData.Character(1);
            var story = charData.Story(1);
            var chapter1 = story.Chapter(1);
            var chapter2 = story.Chapter(2);
            var section1 = chapter1.Section(1);
            var section2 = chapter1.Section(2);
            var section3 = chapter1.Section(3);

            section1.AddReadLine(1);
            section1.AddReadLine(2);
            section1.AddReadLine(3);
            section1.status = ScenarioProgress.COMPLETE;
            section2.AddReadLine(1);
            section2.AddReadLine(2);
            section2.status = ScenarioProgress.OPEN;

            // ToJson calls each OnBeforeSerialize callback, which flattens the nested dictionaries
            // into their list fields so they appear in the output.
            var outText = JsonUtility.ToJson(gameData);

            Write(outText);
        }
    }
}
