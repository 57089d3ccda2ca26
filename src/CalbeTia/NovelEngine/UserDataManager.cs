/*
 * Saves and loads the global data and numbered game slots as encrypted JSON files under a relative
 * save directory. When no file exists, the load methods return a new object that has been passed
 * through its Initializer. SaveCognito gathers the global JSON and every slot's decrypted JSON
 * into one UserCognitoData. LoadCognito writes such a bundle back out as files.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using CalbeTia.NovelEngine.Data;
using CalbeTia.Security;

namespace CalbeTia.NovelEngine {

    public class UserDataManager {
        /// <summary>
        /// Number of slots the Cognito methods walk, from 0 to saveSlot - 1.
        /// </summary>
        public static int saveSlot = 10;
        public static string encryptPassword = "ENCRYPT_PASSWORD_PLACEHOLDER";
        public static string encryptSalt = "ENCRYPT_SALT_PLACEHOLDER";
        public static string dataPath = "save";
        public static string globalFileName = "gamedata_global";
        /// <summary>
        /// The slot number is padded to at least three digits; for example, slot 7 gives
        /// gamedata_007 and slot 12 gives gamedata_012.
        /// </summary>
        public static string gameFileName = "gamedata_{0:000}";

        public UserDataManager() {
        }

        /// <summary>
        /// Throws on empty data before writing anything, and creates the save directory on the
        /// first save.
        /// </summary>
        private static void SaveFile(string file, string data) {

            if (data.Length == 0) {
                throw new Exception(string.Format("data is empty. file={0}", file));
            }

            if (!Directory.Exists(dataPath)) {
                DebugUtil.LogInfo("Create Directory " + dataPath);
                Directory.CreateDirectory(dataPath);
            }

            // The text is UTF-8 encoded and then encrypted. LoadData reverses both steps, so
            // existing files stay readable only while the password and salt are unchanged.
            var encrypted = Cryptography.Encrypt(Encoding.UTF8.GetBytes(data), encryptPassword, encryptSalt);
            File.WriteAllBytes(file, encrypted);
        }

        /// <summary>
        /// Throws for a missing file. The public loaders check that the file exists first;
        /// SaveCognito does so too.
        /// </summary>
        private static string LoadData(string file) {
            if (!File.Exists(file)) {
                throw new Exception(string.Format("file not found. file={0}", file));
            }

            var bytes = File.ReadAllBytes(file);
            var data = Cryptography.Decrypt(bytes, encryptPassword, encryptSalt);

            return Encoding.UTF8.GetString(data);
        }

        private static string GetFullPath(string file) {
            // Builds a path relative to the working directory using '/', for example
            // save/gamedata_global.
            return dataPath + Path.AltDirectorySeparatorChar + file;
        }

        /**
         * save user data
         */
        public static void SaveGlobal(GlobalData data) {
            SaveFile(GetFullPath(globalFileName), JsonUtility.ToJson(data));
        }

        /**
         * load user data
         */
        public static GlobalData LoadGlobal() {
            var file = GetFullPath(globalFileName);

            // Data loaded from a file is returned without Initialize; only new data goes through
            // the Initializer hook.
            if (File.Exists(file)) {
                var data = LoadData(file);

                return JsonUtility.FromJson<GlobalData>(data);
            }

            var gd = new GlobalData();
            gd.Initialize();

            return gd;
        }

        public static bool ExistsGlobal() {
            return File.Exists(GetFullPath(globalFileName));
        }

        /**
         * save game data
         */
        public static void SaveGame(int slot, GameData data) {
            var file = GetFullPath(string.Format(gameFileName, slot));
            SaveFile(file, JsonUtility.ToJson(data));
        }

        /**
         * load game data
         */
        public static GameData LoadGame(int slot) {
            var file = GetFullPath(string.Format(gameFileName, slot));

            if (File.Exists(file)) {
                var data = LoadData(file);
                return JsonUtility.FromJson<GameData>(data);
            }

            var gd = new GameData(slot);
            gd.Initialize();

            return gd;
        }

        public static bool ExistsGame(int slot) {
            var file = GetFullPath(string.Format(gameFileName, slot));
            return File.Exists(file);
        }

        public static void SaveCognito() {
            var cd = new UserCognitoData();

            // LoadGlobal creates data when no file exists, so the bundle always contains global
            // JSON.
            var global = LoadGlobal();
            cd.globalData = JsonUtility.ToJson(global);

            // Covers slots 0 to saveSlot-1, entry i for slot i; absent slots are added as empty
            // strings to keep positions.
            for (var i = 0; i < saveSlot; i++) {
                var file = GetFullPath(string.Format(gameFileName, i));
                var data = string.Empty;

                if (File.Exists(file)) {
                    data = LoadData(file);
                }

                cd.gameData.Add(data);
            }

            var cognitoData = JsonUtility.ToJson(cd);
        }

        public static void LoadCognito() {
            var cognitoData = "";
            var cd = JsonUtility.FromJson<UserCognitoData>(cognitoData);

            var data = JsonUtility.FromJson<GlobalData>(cd.globalData);
            SaveGlobal(data);

            // Runs from slot 0; SaveCognito stores entry i for slot i.
            for (var i = 0; i < saveSlot; i++) {
                GameData gd;

                // cd.gameData must hold at least saveSlot entries or this indexing throws. An
                // empty entry becomes a new GameData without Initialize, unlike the fallback in
                // LoadGame.
                if (cd.gameData[i] != string.Empty) {
                    gd = JsonUtility.FromJson<GameData>(cd.gameData[i]);
                } else {
                    gd = new GameData(i);
                }

                SaveGame(i, gd);
            }
        }
    }
}
