// Stand-in for the Unity engine: the legacy Animation component, its clips, states and curves. A clip
// keeps its curves and length; playing keeps which state plays and for how long (on simulated time)
// and moves nothing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>A curve of keys, evaluated by straight lines between them.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public int length
        {
            get { return keys.Length; }
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time <= b.time)
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] WrapMode m_WrapMode;
        readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();

        /// <summary>The time of the last key of its curves.</summary>
        public float length
        {
            get { return m_Length; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; } = true;

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            string key = relativePath + "|" + type.Name + "|" + propertyName;
            if (curve == null)
            {
                m_curves.Remove(key);
                return;
            }
            m_curves[key] = curve;
            foreach (Keyframe k in curve.keys)
                m_Length = Math.Max(m_Length, k.time);
        }

        public void ClearCurves()
        {
            m_curves.Clear();
            m_Length = 0f;
        }
    }

    public sealed class AnimationState
    {
        internal Animation m_owner;
        internal float m_startTime;
        internal bool m_playing;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            m_owner = owner;
            this.name = name;
            this.clip = clip;
            wrapMode = clip == null ? WrapMode.Default : clip.wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public WrapMode wrapMode { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; }
        public bool enabled { get; set; }

        public float length
        {
            get { return clip == null ? 0f : clip.length; }
        }

        public float time
        {
            get { return m_playing ? (Time.time - m_startTime) * speed : 0f; }
            set { m_startTime = Time.time - value / (speed == 0f ? 1f : speed); }
        }

        public float normalizedTime
        {
            get { return length == 0f ? 1f : time / length; }
            set { time = value * length; }
        }

        /// <summary>A state plays until its length has passed, or for ever when it loops.</summary>
        internal bool IsRunning
        {
            get
            {
                if (!m_playing)
                    return false;
                WrapMode mode = wrapMode == WrapMode.Default ? m_owner.wrapMode : wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
                    return true;
                return time < length;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        List<AnimationState> m_states;

        public AnimationClip clip
        {
            get { return m_Animation; }
            set { m_Animation = value; }
        }

        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public bool playAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        List<AnimationState> States
        {
            get
            {
                if (m_states == null)
                {
                    m_states = new List<AnimationState>();
                    foreach (AnimationClip c in m_Animations)
                    {
                        if (c != null)
                            m_states.Add(new AnimationState(this, c.name, c));
                    }
                    if (m_Animation != null && Find(m_Animation.name) == null)
                        m_states.Add(new AnimationState(this, m_Animation.name, m_Animation));
                }
                return m_states;
            }
        }

        AnimationState Find(string name)
        {
            return m_states.Find(s => s.name == name);
        }

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public bool isPlaying
        {
            get { return States.Exists(s => s.IsRunning); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.IsRunning;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            States.Add(new AnimationState(this, newName, clip));
        }

        public void RemoveClip(string clipName)
        {
            States.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = this[name];
            return s == null ? null : s.clip;
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public bool Play()
        {
            return m_Animation != null && Play(m_Animation.name);
        }

        public bool Play(PlayMode mode)
        {
            return Play();
        }

        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States)
                s.m_playing = false;
            target.m_playing = true;
            target.enabled = true;
            target.m_startTime = Time.time;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation);
        }

        public void Stop()
        {
            foreach (AnimationState s in States)
            {
                s.m_playing = false;
                s.enabled = false;
            }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null)
            {
                s.m_playing = false;
                s.enabled = false;
            }
        }

        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return States.ToArray().GetEnumerator();
        }

        void Start()
        {
            if (m_PlayAutomatically && m_Animation != null && !isPlaying)
                Play();
        }
    }
}
