using UnityEngine;
using System;

namespace CalbeTia
{
	public class AudioManagerSettingItem
	{
		public int channel;
		public string assetBundle;
		public string mixerGroup;
		public float volume;
		public Func< string, AudioClip> loader;
	}

	public class AudioManagerSetting
	{
		public AudioManagerSetting()
		{
			gameObjectName = "AudioManager";
			audioMixerName = "AudioMixer";
			// One item per AudioSourceIndex value, so the bgm, se and voice accessors need at
			// least three enum members.
			items = new AudioManagerSettingItem[ Enum.GetNames( typeof( AudioSourceIndex ) ).Length ];
			for( var i = 0; i < items.Length; i++ )
			{
				items[ i ] = new AudioManagerSettingItem();
				items[ i ].assetBundle = "sound";
				items[ i ].channel = 2;
				// The mixer group name is the enum name for that index.
				items[ i ].mixerGroup = (( AudioSourceIndex ) i).ToString();
				items[ i ].volume = 0.1f;
				items[ i ].loader = null;
			}
		}

		/// <summary>
		/// AudioSource を保持した GameObject の名前
		/// </summary>
		public string gameObjectName;

		/// <summary>
		/// AudioMixer の名前
		/// </summary>
		public string audioMixerName;

		/// <summary>
		/// AudioSource
		/// </summary>
		public AudioManagerSettingItem[] items;

		/// <summary>
		/// BGM に使用する AudioSource の設定
		/// </summary>
		/// <value>BGM の設定.</value>
		public AudioManagerSettingItem bgm
		{
			get
			{
				// Index 0 is BGM, 1 is SE and 2 is voice; these must match the AudioSourceIndex
				// order used for the mixer group names.
				return items[ ( int )AudioSourceIndex.BGM ];
			}
			set
			{
				items[ ( int )AudioSourceIndex.BGM ] = value;
			}
		}

		/// <summary>
		/// SE に使用する AudioSource の設定
		/// </summary>
		/// <value>SE の設定.</value>
		public AudioManagerSettingItem se
		{
			get
			{
				return items[ ( int )AudioSourceIndex.SE ];
			}
			set
			{
				items[ ( int )AudioSourceIndex.SE ] = value;
			}
		}

		/// <summary>
		/// ボイスに使用する AudioSource の設定
		/// </summary>
		/// <value>ボイスの設定.</value>
		public AudioManagerSettingItem voice
		{
			get
			{
				return items[ ( int )AudioSourceIndex.VOICE ];
			}
			set
			{
				items[ ( int )AudioSourceIndex.VOICE ] = value;
			}
		}
	}
}
