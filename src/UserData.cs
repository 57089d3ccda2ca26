/*
 * Keeps the player's data in two static fields: global for shared values such as money, tickets
 * and settings, and game for one save slot of character progress. Initialize must run first, since
 * it points UserDataManager at the data path, registers the default-value methods and creates
 * fresh data. Load then replaces both from storage, and Save and SaveGlobal write them back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CalbeTia.NovelEngine;
using CalbeTia.NovelEngine.Data;

public class UserData
{
    const int MAX_CHARACTER = 1;

    static public GlobalData global;
    static public GameData game;

    static Action<GlobalData> gm;
    static Action<GameData> gn;

    static public void Initialize()
    {
        CalbeTia.NovelEngine.UserDataManager.dataPath = AppConfig.dataPath;
        CalbeTia.NovelEngine.UserDataManager.encryptPassword = "hogehoge";

        GlobalData.Initializer = InitializeGlobal;
        GameData.Initializer = InitializeGame;

        global = new GlobalData();
        global.Initialize();
        game = new GameData(0);
        game.Initialize();
    }

    static public void InitializeGlobal(GlobalData data)
    {
        data.userName = string.Empty;
        data.bgmVolume = 0.2f;
        data.seVolume = 0.0f;
        data.voiceVolume = 0.0f;
        data.textSpeed = 17.0f;
        data.textAlpha = 1.0f;
        data.mainLanguage = SystemLanguage.English;
        data.subLanguage = SystemLanguage.English;
        data.currentLanguage = data.mainLanguage;
        data.goods = new Dictionary<string, GoodsData>();
        data.character = new Dictionary<int, CharacterGlobalData>();
        // Keys 0 to 5 inclusive give six entries.
        for (var i = 0; i <= 5; ++i)
        {
            data.character.Add(i, new CharacterGlobalData(i));
        }
        data.identityProvider = IdentityProviders.None;
        // New players start with 5 money and 5 tickets, which fills the header's ticket gauge.
        data.money = 5;
        data.ticket = 5;
    }

    static public void InitializeGame(GameData data)
    {
        // The inclusive bound gives slots 0 and 1; the header reads character 1.
        for (var i = 0; i <= MAX_CHARACTER; ++i)
        {
            data.character.Add(i, new CharacterSlotData(i));
        }
    }

    static public void Load(int slot)
    {
        global = UserDataManager.LoadGlobal();
        game = UserDataManager.LoadGame(slot);
    }

    static public void Save(int slot = 0)
    {
        UserDataManager.SaveGame(slot, UserData.game);
    }

    static public void SaveGlobal()
    {
        UserDataManager.SaveGlobal(UserData.global);
    }
}
