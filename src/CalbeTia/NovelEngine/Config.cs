/*
 * Holds user settings as a singleton: supported and selected languages, text speed, a static user
 * name, and BGM and SE volumes. The volume properties are static but write to the singleton's
 * fields, clamping each value into the range 0 to 1.
 */
using UnityEngine;
using CalbeTia.Object;
using CalbeTia.Text;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// Config
    /// </summary>
    public class Config : SingletonObject<Config>
    {
        public SystemLanguage[] supportLanguages;
        public static string userName;

        protected float _bgmVolume;
        protected float _seVolume;

        public int textSpeed;

        public SystemLanguage mainLanguage;
        public SystemLanguage subLanguage;

        public SystemLanguage currentLanguage;

        public Config() : base()
        {
            // Becomes Instance first, so the static setters write to this object.
            instance = this;
            bgmVolume = 1.0f;
            seVolume = 1.0f;
            // userName is static, so constructing another Config clears the name for every caller.
            userName = string.Empty;
        }

        /// <summary>
        /// BGM音量
        /// </summary>
        public static float bgmVolume
        {
            get {
                return Instance._bgmVolume;
            }
            set {
                // Out-of-range input is clamped rather than rejected, e.g. 1.5 stores 1 and -0.2
                // stores 0.
                Instance._bgmVolume = Mathf.Clamp(value, 0f, 1f);
            }
        }

        /// <summary>
        /// SE音量
        /// </summary>
        public static float seVolume
        {
            get {
                return Instance._seVolume;
            }
            set {
                Instance._seVolume = Mathf.Clamp(value, 0f, 1f);
            }
        }
    }
}
