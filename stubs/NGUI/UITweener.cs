// Stand-in for NGUI 3.x: UITweener and the tweens TweenAlpha and TweenPosition. An enabled tween runs on
// the frame loop for its duration (unscaled time by default) after its delay, then, if it plays once,
// disables itself and fires onFinished with UITweener.current set.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay;
    public float duration = 1f;
    public bool steeperCurves;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [System.NonSerialized] bool m_started;
    [System.NonSerialized] float m_startTime;
    [System.NonSerialized] float m_duration;
    [System.NonSerialized] float m_amountPerDelta = 1000f;
    [System.NonSerialized] float m_factor;

    public float amountPerDelta
    {
        get
        {
            if (duration == 0f)
                return 1000f;
            if (m_duration != duration)
            {
                m_duration = duration;
                m_amountPerDelta = Mathf.Abs(1f / duration) * Mathf.Sign(m_amountPerDelta);
            }
            return m_amountPerDelta;
        }
    }

    /// <summary>How far the tween is, 0 (start) to 1 (end).</summary>
    public float tweenFactor
    {
        get { return m_factor; }
        set { m_factor = Mathf.Clamp01(value); }
    }

    protected virtual void Start()
    {
        Update();
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.unscaledTime : Time.time;
        if (!m_started)
        {
            m_started = true;
            m_startTime = time + delay;
        }
        if (time < m_startTime)
            return;
        m_factor += amountPerDelta * delta;
        if (style == Style.Loop)
        {
            if (m_factor > 1f)
                m_factor -= Mathf.Floor(m_factor);
        }
        else if (style == Style.PingPong)
        {
            if (m_factor > 1f)
            {
                m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
                m_amountPerDelta = -m_amountPerDelta;
            }
            else if (m_factor < 0f)
            {
                m_factor = -m_factor;
                m_factor -= Mathf.Floor(m_factor);
                m_amountPerDelta = -m_amountPerDelta;
            }
        }
        if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f))
        {
            m_factor = Mathf.Clamp01(m_factor);
            Sample(m_factor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                try
                {
                    // One-shot delegates go; the others stay for the next play.
                    List<EventDelegate> called = onFinished;
                    onFinished = new List<EventDelegate>();
                    // NGUI's tweener, after running onFinished, also sends the callWhenFinished
                    // message to eventReceiver when both are set. This stub has neither field, so
                    // onFinished is the only way to hear that a tween has finished.
                    EventDelegate.Execute(called);
                    foreach (EventDelegate ed in called)
                    {
                        if (ed != null && !ed.oneShot)
                            EventDelegate.Add(onFinished, ed, ed.oneShot);
                    }
                }
                finally
                {
                    current = before;
                }
            }
        }
        else
        {
            Sample(m_factor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
        {
            val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
            if (steeperCurves)
                val *= val;
        }
        else if (method == Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);
            if (steeperCurves)
            {
                val = 1f - val;
                val = 1f - val * val;
            }
        }
        else if (method == Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            val = val - Mathf.Sin(val * pi2) / pi2;
            if (steeperCurves)
            {
                val = val * 2f - 1f;
                float sign = Mathf.Sign(val);
                val = 1f - Mathf.Abs(val);
                val = 1f - val * val;
                val = sign * val * 0.5f + 0.5f;
            }
        }
        else if (method == Method.BounceIn)
        {
            val = BounceLogic(val);
        }
        else if (method == Method.BounceOut)
        {
            val = 1f - BounceLogic(1f - val);
        }
        // Unlike NGUI, which runs the eased value through the tween's animationCurve before
        // OnUpdate, this stub has no curve and passes the eased value on unchanged.
        OnUpdate(val, isFinished);
    }

    static float BounceLogic(float val)
    {
        if (val < 0.363636f)
            return 7.5685f * val * val;
        if (val < 0.727272f)
            return 7.5625f * (val -= 0.545454f) * val + 0.75f;
        if (val < 0.909090f)
            return 7.5625f * (val -= 0.818181f) * val + 0.9375f;
        return 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void Play(bool forward)
    {
        m_amountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward)
            m_amountPerDelta = -m_amountPerDelta;
        if (!enabled)
        {
            enabled = true;
            m_started = false;
        }
        Update();
    }

    /// <summary>Back to the start of the direction it plays in, to play again from there.</summary>
    public void ResetToBeginning()
    {
        m_started = false;
        m_factor = amountPerDelta < 0f ? 1f : 0f;
        Sample(m_factor, false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    [System.NonSerialized] UIRect m_rect;

    public float value
    {
        get
        {
            if (m_rect == null)
                m_rect = GetComponent<UIRect>();
            return m_rect != null ? m_rect.alpha : 1f;
        }
        set
        {
            if (m_rect == null)
                m_rect = GetComponent<UIRect>();
            if (m_rect != null)
                m_rect.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace;

    public Vector3 value
    {
        get { return worldSpace ? transform.position : transform.localPosition; }
        set
        {
            if (worldSpace)
                transform.position = value;
            else
                transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}
