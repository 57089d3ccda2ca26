/*
 * Groups a fixed number of AudioSources, from 1 to 16, added as components of one parent
 * GameObject and sharing one mixer output group. Callers address them by channel index, take an
 * idle one with GetFreeSource, and stop, pause or resume one channel or all of them, where -1
 * means all. The group volume is written to every channel but read from channel 0.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace CalbeTia
{
    public class AudioMultiSource
    {
        protected AudioSource[] sources;

        public AudioMultiSource(GameObject parent, AudioMixerGroup group, int channel)
        {
            // Accepts 1 to 16; e.g. 0 or 17 throws before any component is added.
            if (channel <= 0 || 16 < channel)
            {
                throw new UnityException("invalid channel count. value=" + channel);
            }

            this.sources = new AudioSource[channel];
            for (var i=0; i<channel; i++)
            {
                this.sources[i] = parent.AddComponent<AudioSource>();
                this.sources[i].outputAudioMixerGroup = group;
            }
        }

        public int channel
        {
            get { return this.sources.Length; }
        }

        public float volume
        {
            get
            {
                // Reads channel 0 only, so a volume set on one channel alone, as the BGM fades do,
                // need not match this value.
                return this.sources[0].volume;
            }
            set
            {
                for (int i = 0; i < this.sources.Length; i++)
                {
                    this.sources[i].volume = value;
                }
            }
        }

        /// <summary>
        /// A paused source reports not playing, so it can be returned here and have its clip
        /// replaced.
        /// </summary>
        public AudioSource GetFreeSource()
        {
            for (var i=0; i<this.sources.Length; i++)
            {
                if (!this.sources[i].isPlaying)
                {
                    return this.sources[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as GetFreeSource but gives the index, or -1 when every channel is playing.
        /// </summary>
        public int GetFreeSourceIndex()
        {
            for (var i = 0; i < this.sources.Length; i++)
            {
                if (!this.sources[i].isPlaying)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Only playing channels are touched, and a channel value outside the range matches no
        /// index, so nothing stops.
        /// </summary>
        public void Stop(int channel = -1)
        {
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].Stop();
                        this.sources[i].clip = null;
                    }
                }
            }
        }

        public void Pause(int channel = -1)
        {
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].Pause();
                    }
                }
            }
        }

        /// <summary>
        /// A paused channel reports not playing, so only those are unpaused; UnPause leaves a
        /// stopped channel stopped.
        /// </summary>
        public void Resume(int channel = -1)
        {
            for (int i = 0; i < this.sources.Length; i++)
            {
                if (!this.sources[i].isPlaying)
                {
                    if (channel == -1 || channel == i)
                    {
                        this.sources[i].UnPause();
                    }
                }
            }
        }

        /// <summary>
        /// Valid channels run from 0 to Length−1; e.g. with two sources, channel 2 throws.
        /// </summary>
        public AudioSource GetSource(int channel)
        {
            if (channel < 0 || channel > (this.sources.Length - 1))
            {
                throw new UnityException(string.Format("invalid channel. count = {0}, channel = {1}", this.sources.Length, channel));
            }

            return this.sources[channel];
        }

    }

}
