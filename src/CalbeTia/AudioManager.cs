/*
 * Plays background music, sound effects and voice through an AudioMixer, using groups of
 * AudioSources that all sit on one GameObject kept across scene loads. Initialize must run first:
 * it creates the asset loaders, loads the mixer from Resources and builds one AudioMultiSource per
 * setting item. Background music alternates between channels 0 and 1 of the BGM group, so one
 * track can fade in while the other fades out, and currentBGMSource records which channel holds
 * the current track. Sound effects take the first idle SE channel, and master volume is read and
 * written through an exposed mixer parameter.
 */
using System;

using UnityEngine;
using UnityEngine.Audio;

namespace CalbeTia
{
    public class AudioManager : Object.SingletonObject<AudioManager>
    {
        /// <summary>
        /// Calls to Initialize after the first return at once, so a localSetting passed later is
        /// ignored and the existing GameObject and sources stay.
        /// </summary>
        private bool Initialized = false;

        protected GameObject gameObject;
        /// <summary>
        /// Channel holding the current track: 0 or 1, or -1 before any PlayBGM and right after
        /// StopBGM.
        /// </summary>
        protected int currentBGMSource;
        /// <summary>
        /// One slot per setting item, at the same index; an item with zero channels leaves its slot
        /// null.
        /// </summary>
        protected AudioMultiSource[] sources;
        protected AudioMixer audioMixer;
        protected AudioManagerSetting setting;

        /// <summary>
        /// Reads the sources array at the BGM position, so Initialize must have run and that item
        /// must have channels.
        /// </summary>
        public static AudioMultiSource BGM
        {
            get { return I.sources[(int)AudioSourceIndex.BGM]; }
        }
        public static AudioMultiSource SE
        {
            get { return I.sources[(int)AudioSourceIndex.SE]; }
        }
        public static AudioMultiSource VOICE
        {
            get { return I.sources[(int)AudioSourceIndex.VOICE]; }
        }
        public BGMAssetLoader bgmAssetLoader { get; protected set; }
        public SEAssetLoader seAssetLoader { get; protected set; }
        public VoiceAssetLoader voiceAssetLoader { get; protected set; }

        public static void Initialize(AudioManagerSetting localSetting = null)
        {
            if (I.Initialized)
            {
                return;
            }

            I.bgmAssetLoader = new BGMAssetLoader();
            I.seAssetLoader = new SEAssetLoader();
            I.voiceAssetLoader = new VoiceAssetLoader();
            if (localSetting == null)
            {
                I.setting = new AudioManagerSetting();
            }
            else
            {
                I.setting = localSetting;
            }
            // A missing asset, or one that is not an AudioMixer, gives null here, and the throw
            // below stops initialization before any GameObject is created.
            I.audioMixer = Resources.Load(I.setting.audioMixerName) as AudioMixer;
            if (I.audioMixer == null)
            {
                throw new UnityException(string.Format("not found AudioMixer. this name is {0}. create AudioMixter in Resources folder.", I.setting.audioMixerName));
            }
            I.gameObject = new GameObject(I.setting.gameObjectName);
            I.currentBGMSource = -1;
            I.sources = new AudioMultiSource[I.setting.items.Length];
            // FindMatchingGroups matches a group path, and only the first matching group is used
            // for the item.
            for (var i = 0; i < I.setting.items.Length; i++)
            {
                var item = I.setting.items[i];
                if (item.channel == 0)
                {
                    continue;
                }
                var groups = I.audioMixer.FindMatchingGroups(item.mixerGroup);
                if (groups.Length == 0)
                {
                    throw new UnityException(string.Format("not found AudioMixerGroup. value=" + item.mixerGroup));
                }
                // Every source of one item becomes a component on the same GameObject and outputs
                // to that mixer group.
                I.sources[i] = new AudioMultiSource(I.gameObject, groups[0], item.channel);
                I.sources[i].volume = item.volume;
            }

            UnityEngine.Object.DontDestroyOnLoad(I.gameObject);
            // Sets MasterVolume to 0, the top of the range that ToDecibel returns.
            masterVolume = 0.0f;

            I.Initialized = true;
        }

        public static AudioClip LoadBGM(string name)
        {
            return I.bgmAssetLoader.Load<AudioClip>(name);
        }

        public static AudioClip LoadSE(string name)
        {
            return I.seAssetLoader.Load<AudioClip>(name);
        }

        public static AudioClip LoadVoice(string name)
        {
            return I.voiceAssetLoader.Load<AudioClip>(name);
        }

        // BGMはチャンネル0と1で、フェード効果を出している
        public static void PlayBGM(string name, bool loop = true, float fadeTime = 0.0f)
        {
            // A fade still running ends here, so it cannot quiet or stop the new BGM.
            LeanTween.cancel(I.gameObject, true);
            // 使用していない方を取得する
            AudioSource freeSource, usedSource;
            // Read before the swap so the fade raises the new track to, and lowers the old one
            // from, the group volume read on channel 0; e.g. with 0.8, at the halfway value 0.4
            // both channels play at 0.4.
            var currentVolume = BGM.volume;
            // From -1 or 0 the new track goes on channel 1, from 1 it goes on channel 0, so calls
            // alternate 1, 0, 1. The BGM group needs at least two channels, or GetSource throws.
            if (I.currentBGMSource != 1)
            {
                I.currentBGMSource = 1;
                freeSource = BGM.GetSource(1);
                usedSource = BGM.GetSource(0);
            }
            else
            {
                I.currentBGMSource = 0;
                freeSource = BGM.GetSource(0);
                usedSource = BGM.GetSource(1);
            }
            freeSource.clip = I.bgmAssetLoader.Load<AudioClip>(name);
            freeSource.loop = loop;

            // フェードが必要
            if (fadeTime != 0.0f)
            {
                // The new channel starts silent; LeanTween.value moves the value from 0 to
                // currentVolume over fadeTime on the manager's GameObject, the same object the
                // cancel above targets.
                freeSource.volume = 0.0f;
                freeSource.Play();
                LeanTween.value(I.gameObject, (float value, float ratio) =>
                {
                    // 再生中は徐々に音量を上げ、終了中は徐々に音量を下げる
                    freeSource.volume = value;
                    usedSource.volume = currentVolume - value;
                }, 0.0f, currentVolume, fadeTime)
                .setOnComplete(() =>
                {
                    // Once the fade ends, the old channel stops and releases its clip.
                    usedSource.Stop();
                    usedSource.clip = null;
                });
            }
            else
            {
                // 不要
                usedSource.Stop();
                usedSource.clip = null;
                // The old channel stops before the new one starts, and the new one plays at
                // whatever volume it already has.
                freeSource.Play();
            }
        }

        // 再生を終了。フェードが必要！
        public static void StopBGM(float fadeTime = 0.0f)
        {
            // Nothing is done when no track is current or when the current channel has already
            // finished, such as a non-looping track that ended.
            if (I.currentBGMSource == -1 || !BGM.GetSource(I.currentBGMSource).isPlaying)
            {
                return;
            }

            AudioSource usedSource;
            if (I.currentBGMSource != 1)
            {
                usedSource = BGM.GetSource(0);
            }
            else
            {
                usedSource = BGM.GetSource(1);
            }
            // Reset before any fade, so IsPlayBGM reports false at once and a later PlayBGM treats
            // no track as current.
            I.currentBGMSource = -1;

            // フェードが必要
            if (fadeTime != 0.0f)
            {
                // Saved so the completion handler can restore it; without that the channel would
                // keep volume 0 for its next use.
                var currentVolume = usedSource.volume;
                LeanTween.value(I.gameObject, (float value, float ratio) =>
                {
                    // 再生中は徐々に音量を上げ、終了中は徐々に音量を下げる
                    usedSource.volume = value;
                }, currentVolume, 0.0f, fadeTime)
                .setOnComplete(() =>
                {
                    usedSource.Stop();
                    usedSource.clip = null;
                    usedSource.volume = currentVolume;
                });
            }
            else
            {
                usedSource.Stop();
                // Cleared only once the source has stopped, after the fade when there is one.
                usedSource.clip = null;
            }
        }

        /// <summary>
        /// True only while a track is current and its channel reports playing; Stop leaves
        /// currentBGMSource set, but the playing check then gives false.
        /// </summary>
        public static bool IsPlayBGM
        {
            get
            {
                if (I.currentBGMSource == -1)
                {
                    return false;
                }
                return BGM.GetSource(I.currentBGMSource).isPlaying;
            }
        }

        // SEでのフェード機能は不要
        public static void PlaySE(string name, bool loop = false)
        {
            // With every SE channel busy, the effect is dropped with an error log instead of
            // cutting off another sound.
            var freeSource = SE.GetFreeSource();
            if(freeSource == null)
            {
                Debug.logger.LogError("AudioManager", "need free AudioSource nothing. current channels=" + SE.channel);
                return;
            }
            freeSource.clip = LoadSE(name);
            freeSource.loop = loop;
            freeSource.Play();
        }

        /// <summary>
        /// -1 stops every playing SE channel; any other value stops only that index.
        /// </summary>
        public static void StopSE(int channel = -1)
        {
            SE.Stop(channel);
        }

        /// <summary>
        /// Stops every playing BGM and SE channel but not VOICE, and leaves currentBGMSource
        /// unchanged.
        /// </summary>
        public static void Stop()
        {
            BGM.Stop();
            SE.Stop();
        }

        private void SetVolume(string type, float value)
        {
            // SetFloat writes a mixer parameter by name, so the name must be exposed in the mixer
            // asset.
            I.audioMixer.SetFloat(type, value);
        }

        private float GetVolume(string type)
        {
            float value = 0.0f;
            this.audioMixer.GetFloat(type, out value);
            return value;
        }

        /// <summary>
        /// Holds the raw value of the exposed MasterVolume parameter, so callers pass values on the
        /// scale that ToDecibel returns.
        /// </summary>
        public static float masterVolume
        {
            get
            {
                return I.GetVolume("MasterVolume");
            }
            set
            {
                I.SetVolume("MasterVolume", value);
            }
        }

        /// <summary>
        /// Converts a linear level to decibels with 20·log10, with the result kept between -80 and
        /// 0; e.g. 1 gives 0, 0.5 gives about -6.02, and 0 is raised to 0.0001 and gives -80.
        /// </summary>
        public static float ToDecibel(float value)
        {
            var v = Mathf.Clamp(value, 0.0001f, 1.0f);
            return Mathf.Clamp(20.0f * Mathf.Log10(v), -80.0f, 0.0f);
        }

    }

}
