// Stand-in for the Unity engine: the legacy Animation component, its clips, states and curves. A clip
// keeps its curves, length and events; playing keeps which state plays and for how long (on simulated
// time), sends a clip's events to its object as the time passes them, and moves nothing.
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

        /// <summary>
        /// Interpolates in straight lines between neighbouring keys and holds the end values
        /// outside them, unlike Unity, whose curves bend along each key's tangents, which this
        /// Keyframe does not have, so curved shapes evaluate differently here.
        /// </summary>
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

    /// <summary>A call a clip makes at its time: SendMessage of functionName to the animated object, with the
    /// parameter of the type the receiving method takes.</summary>
    [Serializable]
    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; } = SendMessageOptions.RequireReceiver;

        /// <summary>The parameter for a method taking the given type.</summary>
        internal object Parameter(Type type)
        {
            if (type == typeof(float))
                return floatParameter;
            if (type == typeof(int))
                return intParameter;
            if (type == typeof(string))
                return stringParameter;
            if (type == typeof(AnimationEvent))
                return this;
            return objectReferenceParameter;
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];
        readonly Dictionary<string, AnimationCurve> m_curves = new Dictionary<string, AnimationCurve>();

        /// <summary>The events, in time order.</summary>
        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_Events.Clone(); }
            set
            {
                m_Events = value == null ? new AnimationEvent[0] : (AnimationEvent[])value.Clone();
                Array.Sort(m_Events, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public void AddEvent(AnimationEvent evt)
        {
            List<AnimationEvent> all = new List<AnimationEvent>(m_Events);
            all.Add(evt);
            events = all.ToArray();
        }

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
        // The clip time up to which its events have been sent (below zero: none yet).
        internal float m_eventTime = -1f;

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

        /// <summary>
        /// Time is worked out from simulated time since the start, so changing speed mid-play
        /// rescales all the time already passed (2 s at speed 1 reads 4 once speed becomes 2),
        /// whereas Unity advances time frame by frame and a new speed changes only what follows.
        /// </summary>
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

        /// <summary>The events whose times the state has passed since the last call, in order; a looping
        /// state passes them again each cycle.</summary>
        internal List<AnimationEvent> PassedEvents()
        {
            List<AnimationEvent> passed = new List<AnimationEvent>();
            if (!m_playing || clip == null)
                return passed;
            AnimationEvent[] all = clip.events;
            float now = time;
            float from = m_eventTime;
            WrapMode mode = wrapMode == WrapMode.Default ? m_owner.wrapMode : wrapMode;
            bool loops = mode == WrapMode.Loop || mode == WrapMode.PingPong;
            if (!loops)
                now = Math.Min(now, length);
            if (all.Length == 0 || now <= from)
            {
                m_eventTime = Math.Max(from, now);
                return passed;
            }
            if (!loops || length <= 0f)
            {
                foreach (AnimationEvent e in all)
                {
                    if (e.time > from && e.time <= now)
                        passed.Add(e);
                }
            }
            else
            {
                for (int cycle = (int)Math.Floor(Math.Max(from, 0f) / length); cycle * length <= now; cycle++)
                {
                    foreach (AnimationEvent e in all)
                    {
                        float at = cycle * length + e.time;
                        if (at > from && at <= now)
                            passed.Add(e);
                    }
                }
            }
            m_eventTime = now;
            return passed;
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

        /// <summary>
        /// The mode is ignored here: this plays the default clip exactly as Play() does and stops
        /// every other state, whereas in Unity StopSameLayer stops only the states on the same
        /// layer.
        /// </summary>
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
            target.m_eventTime = -1f;
            return true;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return Play(animation);
        }

        /// <summary>
        /// All three CrossFade forms start the state at once with no fade and ignore fadeLength and
        /// mode, unlike Unity, which blends the weights over fadeLength.
        /// </summary>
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

        /// <summary>
        /// Does nothing here, unlike Unity, which applies the current frame of the enabled states
        /// to the object at once; this stub never moves the object.
        /// </summary>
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

        /// <summary>Sends the events the playing clips have passed this frame to the scripts of this object.</summary>
        void Update()
        {
            foreach (AnimationState state in States.ToArray())
            {
                foreach (AnimationEvent e in state.PassedEvents())
                    SendEvent(e);
            }
        }

        void SendEvent(AnimationEvent e)
        {
            bool received = false;
            foreach (Component c in gameObject.m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || !IsAlive(c))
                    continue;
                System.Reflection.MethodInfo m = EngineLoop.FindMethod(c.GetType(), e.functionName, 1);
                object value = m == null ? null : e.Parameter(m.GetParameters()[0].ParameterType);
                received |= EngineLoop.InvokeMessage(c, e.functionName, value);
            }
            if (!received && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
        }
    }
}
