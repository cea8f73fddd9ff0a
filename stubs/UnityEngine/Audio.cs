// Stand-in for the Unity engine: audio sources, clips and the mixer (UnityEngine.Audio). They keep
// their state and sound nothing; a source plays for its clip's length on simulated time.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A clip's length and name; there are no samples (a blank placeholder is 0 s long).</summary>
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;

        public float length
        {
            get { return m_Length; }
        }

        public int samples
        {
            // Derived from length at a fixed 44100 Hz, unlike Unity, which keeps the clip's own
            // count: 22050 samples at 22050 Hz give 1 s, then 44100 here.
            get { return (int)(m_Length * frequency); }
        }

        public int frequency
        {
            // Fixed, as channels is at 2; Create's arguments do not set them, unlike Unity.
            get { return 44100; }
        }

        public int channels
        {
            get { return 2; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Length = lengthSamples / (float)frequency;
            return clip;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] int m_Priority = 128;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
        bool m_playing;
        float m_startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public int priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public float time
        {
            get { return isPlaying ? Time.time - m_startTime : 0f; }
        }

        /// <summary>Plays until the clip's length has passed, or for ever when it loops.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_Clip == null || !isActiveAndEnabled)
                    return false;
                return m_Loop || Time.time - m_startTime < m_Clip.length;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
                return;
            m_playing = true;
            m_startTime = Time.time;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        /// <summary>
        /// Plays nothing, where Unity plays the clip over what the source is playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            m_playing = false;
        }

        /// <summary>
        /// Same as Stop here: time drops to 0 and Play starts over, unlike Unity, whose Pause keeps
        /// the position.
        /// </summary>
        public void Pause()
        {
            m_playing = false;
        }

        void OnEnable()
        {
            if (m_PlayOnAwake && m_Clip != null)
                Play();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer asset: its groups, and the values of its exposed parameters. Resources.Load reads
    /// one from a "&lt;path&gt;.mixer" file that names one group path a line ("Master", "Master/BGM", ...).</summary>
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> m_values = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        internal static Object Load(string file)
        {
            AudioMixer mixer = new AudioMixer();
            foreach (string line in File.ReadAllLines(file))
            {
                string path = line.Trim();
                if (path.Length == 0)
                    continue;
                AudioMixerGroup g = new AudioMixerGroup();
                g.m_mixer = mixer;
                g.m_path = path;
                g.name = path.Substring(path.LastIndexOf('/') + 1);
                mixer.m_groups.Add(g);
            }
            return mixer;
        }

        /// <summary>The groups at the given path and below it, as Unity matches it: "Master" gives the
        /// master group and every group under it.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return m_groups.FindAll(g => g.m_path == subPath || g.m_path.StartsWith(subPath + "/", StringComparison.Ordinal)).ToArray();
        }

        public bool SetFloat(string name, float value)
        {
            // Takes any name and returns true, unlike Unity, which returns false for a parameter
            // the mixer does not expose.
            m_values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_values.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return m_values.Remove(name);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixer m_mixer;
        internal string m_path;

        public AudioMixer audioMixer
        {
            get { return m_mixer; }
        }
    }
}
