/*
 * Holds data shared by every save slot: player names, volume and text settings, languages,
 * currency, review and ad counters, timestamps, per-character global data and owned goods. The
 * character and goods dictionaries are copied into private lists by the serialization callbacks so
 * that JsonUtility can store them. GoodsData records a goods id together with the local time it
 * was added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CalbeTia.NovelEngine.Data {

    [System.Serializable]
    public class GlobalData : ISerializationCallbackReceiver {
        public string userName;
        public string surName;
        public string nickName;
        public float bgmVolume;
        public float seVolume;
        public float voiceVolume;
        public float textSpeed;
        public float textAlpha;
        public SystemLanguage mainLanguage;
        public SystemLanguage subLanguage;
        public SystemLanguage currentLanguage;
        public Dictionary<string, GoodsData> goods;
        public Dictionary<int, CharacterGlobalData> character;
        public IdentityProviders identityProvider;
        public int money;
        public int ticket;
        public int loginBonusProgress;
        /// <summary>
        /// The time fields are tick counts (100-nanosecond units) taken from DateTime values.
        /// </summary>
        public long lastPlayStartTime;
        public long reviewTime;
        public string reviewVersion;
        public ReviewStatuses reviewStatus;
        public int storyViewCount;
        public int interstitialOffItemProsession;
        public int adsViewCount;
        public long adsViewTime;
        public long lastGetCurrencyTime;
        public long lastGetTicketTime;
        public long lastGetFriendlyTime;
        public long lastRecoveryTicketTime;

        [SerializeField]
        private List<CharacterGlobalData> characterValues;
        [SerializeField]
        private List<GoodsData> goodsValues;
        /// <summary>
        /// Optional hook that Initialize runs. LoadGlobal calls Initialize only for newly created
        /// data, never for data read from a file.
        /// </summary>
        public static System.Action<GlobalData> Initializer = null;

        public GlobalData() {
            userName = string.Empty;
            surName = string.Empty;
            nickName = string.Empty;
            bgmVolume = 0.0f;
            seVolume = 0.0f;
            voiceVolume = 0.0f;
            textSpeed = 0.0f;
            textAlpha = 0.0f;
            mainLanguage = SystemLanguage.English;
            subLanguage = SystemLanguage.English;
            currentLanguage = SystemLanguage.English;
            goods = new Dictionary<string, GoodsData>();
            character = new Dictionary<int, CharacterGlobalData>();
            identityProvider = IdentityProviders.None;
            money = 0;
            ticket = 0;
            loginBonusProgress = 0;
            lastPlayStartTime = 0;
            lastGetCurrencyTime = 0;
            lastGetTicketTime = 0;
            lastGetFriendlyTime = 0;
            // This is the only time field set to the creation time; the others start at 0. Any
            // elapsed time measured from it therefore starts when the data was made, not at tick
            // 0.
            lastRecoveryTicketTime = DateTime.Now.Ticks;
            adsViewCount = 0;
            adsViewTime = 0;
            reviewTime = 0;
            reviewVersion = AppConfig.version;
            reviewStatus = ReviewStatuses.INIT;
            storyViewCount = 0;
            interstitialOffItemProsession = 0;
        }

        public void Initialize() {
            if (Initializer != null) {
                Initializer(this);
            }
        }

        /// <summary>
        /// Adds each id once. A repeated call keeps the original GoodsData and the date it was
        /// added.
        /// </summary>
        public void AddGoods(string id) {
            if (goods.ContainsKey(id)) {
                return;
            }

            var data = new GoodsData(id);
            goods.Add(id, data);
        }

        public void OnBeforeSerialize() {
            characterValues = SerializableScenarioData.ToSerializable(character);
            goodsValues = SerializableScenarioData.ToSerializable(goods);
        }

        /// <summary>
        /// Goods are rebuilt using each GoodsData.goods as the key, and characters using charId.
        /// Duplicates in either list throw.
        /// </summary>
        public void OnAfterDeserialize() {
            character = SerializableScenarioData.FromDeserializable<int, CharacterGlobalData>(characterValues);
            goods = SerializableScenarioData.FromDeserializable<string, GoodsData>(goodsValues);
        }
    }

    [System.Serializable]
    public class GoodsData : ISerializableScenarioData<string> {
        public string goods;
        public string date;

        public GoodsData(string id) {
            goods = id;
            // Local time in year/month/day order with a 24-hour clock, stored as text.
            date = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }

        public string GetPrimaryKey() {
            return goods;
        }
    }
}
