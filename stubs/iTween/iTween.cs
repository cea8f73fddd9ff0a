// Stand-in for iTween: MoveTo, RotateTo, ScaleTo and ValueTo as a component on the target that runs on the
// frame loop (keys time, delay, easetype, islocal, position, rotation, scale, from, to, onupdate), and Stop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// This enum lacks the spring, bounce, back, elastic and punch ease types that iTween has, so
    /// an "easetype" naming one of them by string throws an ArgumentException from Enum.Parse in
    /// Launch.
    /// </summary>
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
    }

    enum Kind
    {
        Move,
        Rotate,
        Scale,
        Value,
    }

    Kind m_kind;
    Hashtable m_args;
    float m_time = 1f;
    float m_delay;
    EaseType m_ease = EaseType.easeOutExpo;
    bool m_isLocal;
    float m_elapsed;
    bool m_running;
    Vector3 m_from;
    Vector3 m_to;

    /// <summary>A Hashtable of the name/value pairs given one after the other.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
            table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        RotateTo(target, Hash("rotation", rotation, "time", time));
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    /// <summary>Runs a number from "from" to "to", sending each value to the "onupdate" method.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        Launch(target, args, Kind.Value);
    }

    /// <summary>Stops and removes every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null)
            return;
        foreach (iTween tween in target.GetComponents<iTween>())
            tween.Dispose();
    }

    /// <summary>Numbers become floats and names lower case, as iTween takes them.</summary>
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int)
                value = (float)(int)value;
            else if (value is double)
                value = (float)(double)value;
            clean[item.Key.ToString().ToLower()] = value;
        }
        return clean;
    }

    /// <summary>
    /// Of the keys, only time, delay, easetype and islocal are read here, and the target key in
    /// Begin; iTween also acts on keys such as speed, looptype and oncomplete, which this stub
    /// ignores, so no completion callback is ever sent.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null)
            return;
        args = CleanArgs(args);
        // A new tween of a kind replaces the one of that kind already running.
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other.m_kind == kind)
                other.Dispose();
        }
        iTween tween = target.AddComponent<iTween>();
        tween.m_kind = kind;
        tween.m_args = args;
        if (args.Contains("time"))
            tween.m_time = (float)args["time"];
        if (args.Contains("delay"))
            tween.m_delay = (float)args["delay"];
        if (args.Contains("easetype"))
        {
            object ease = args["easetype"];
            tween.m_ease = ease is EaseType ? (EaseType)ease : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
        }
        if (args.Contains("islocal"))
            tween.m_isLocal = (bool)args["islocal"];
    }

    void Dispose()
    {
        m_running = false;
        enabled = false;
        Destroy(this);
    }

    void Update()
    {
        if (!enabled)
            return;
        m_elapsed += Time.deltaTime;
        if (!m_running)
        {
            if (m_elapsed < m_delay)
                return;
            m_elapsed -= m_delay;
            m_running = true;
            Begin();
        }
        float percentage = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        Apply(percentage);
        if (percentage >= 1f)
            Dispose();
    }

    /// <summary>Where the tween starts (the object as it is once the delay is over) and ends.</summary>
    void Begin()
    {
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move:
                m_from = m_isLocal ? t.localPosition : t.position;
                m_to = Target("position", tr => m_isLocal ? tr.localPosition : tr.position, m_from);
                break;
            case Kind.Rotate:
                m_from = m_isLocal ? t.localEulerAngles : t.eulerAngles;
                m_to = Target("rotation", tr => m_isLocal ? tr.localEulerAngles : tr.eulerAngles, m_from);
                m_to = new Vector3(Clerp(m_from.x, m_to.x, 1f), Clerp(m_from.y, m_to.y, 1f), Clerp(m_from.z, m_to.z, 1f));
                break;
            case Kind.Scale:
                m_from = t.localScale;
                m_to = Target("scale", tr => tr.localScale, m_from);
                break;
            case Kind.Value:
                // The from and to values are cast to float, so only number ranges work here;
                // iTween's ValueTo also takes Vector2, Vector3, Color and Rect values, which throw
                // an InvalidCastException in this stub.
                m_from = new Vector3((float)m_args["from"], 0f, 0f);
                m_to = new Vector3((float)m_args["to"], 0f, 0f);
                break;
        }
    }

    Vector3 Target(string key, Func<Transform, Vector3> ofTransform, Vector3 current)
    {
        object value = m_args[key];
        Transform tr = value as Transform;
        if (tr != null)
            return ofTransform(tr);
        if (value is Vector3)
            return (Vector3)value;
        return current;
    }

    void Apply(float percentage)
    {
        Transform t = transform;
        switch (m_kind)
        {
            case Kind.Move:
            {
                Vector3 p = Lerp(m_from, m_to, percentage);
                if (m_isLocal)
                    t.localPosition = p;
                else
                    t.position = p;
                break;
            }
            case Kind.Rotate:
            {
                Vector3 r = Lerp(m_from, m_to, percentage);
                if (m_isLocal)
                    t.localRotation = Quaternion.Euler(r);
                else
                    t.rotation = Quaternion.Euler(r);
                break;
            }
            case Kind.Scale:
                t.localScale = Lerp(m_from, m_to, percentage);
                break;
            case Kind.Value:
            {
                float v = Ease(m_from.x, m_to.x, percentage);
                GameObject receiver = m_args.Contains("onupdatetarget") ? (GameObject)m_args["onupdatetarget"] : gameObject;
                receiver.SendMessage((string)m_args["onupdate"], v, SendMessageOptions.DontRequireReceiver);
                break;
            }
        }
    }

    Vector3 Lerp(Vector3 from, Vector3 to, float percentage)
    {
        return new Vector3(Ease(from.x, to.x, percentage), Ease(from.y, to.y, percentage), Ease(from.z, to.z, percentage));
    }

    static float Clerp(float start, float end, float value)
    {
        const float half = 180f;
        if (end - start < -half)
            return start + (360f - start + end) * value;
        if (end - start > half)
            return start - (360f - end + start) * value;
        return start + (end - start) * value;
    }

    float Ease(float start, float end, float v)
    {
        float d = end - start;
        switch (m_ease)
        {
            case EaseType.easeInQuad: return d * v * v + start;
            case EaseType.easeOutQuad: return -d * v * (v - 2) + start;
            case EaseType.easeInOutQuad:
                v /= .5f;
                if (v < 1) return d * 0.5f * v * v + start;
                v--;
                return -d * 0.5f * (v * (v - 2) - 1) + start;
            case EaseType.easeInCubic: return d * v * v * v + start;
            case EaseType.easeOutCubic: v--; return d * (v * v * v + 1) + start;
            case EaseType.easeInOutCubic:
                v /= .5f;
                if (v < 1) return d * 0.5f * v * v * v + start;
                v -= 2;
                return d * 0.5f * (v * v * v + 2) + start;
            case EaseType.easeInQuart: return d * v * v * v * v + start;
            case EaseType.easeOutQuart: v--; return -d * (v * v * v * v - 1) + start;
            case EaseType.easeInOutQuart:
                v /= .5f;
                if (v < 1) return d * 0.5f * v * v * v * v + start;
                v -= 2;
                return -d * 0.5f * (v * v * v * v - 2) + start;
            case EaseType.easeInQuint: return d * v * v * v * v * v + start;
            case EaseType.easeOutQuint: v--; return d * (v * v * v * v * v + 1) + start;
            case EaseType.easeInOutQuint:
                v /= .5f;
                if (v < 1) return d * 0.5f * v * v * v * v * v + start;
                v -= 2;
                return d * 0.5f * (v * v * v * v * v + 2) + start;
            case EaseType.easeInSine: return -d * Mathf.Cos(v * (Mathf.PI * 0.5f)) + d + start;
            case EaseType.easeOutSine: return d * Mathf.Sin(v * (Mathf.PI * 0.5f)) + start;
            case EaseType.easeInOutSine: return -d * 0.5f * (Mathf.Cos(Mathf.PI * v) - 1) + start;
            case EaseType.easeInExpo: return d * Mathf.Pow(2, 10 * (v - 1)) + start;
            case EaseType.easeOutExpo: return d * (-Mathf.Pow(2, -10 * v) + 1) + start;
            case EaseType.easeInOutExpo:
                v /= .5f;
                if (v < 1) return d * 0.5f * Mathf.Pow(2, 10 * (v - 1)) + start;
                v--;
                return d * 0.5f * (-Mathf.Pow(2, -10 * v) + 2) + start;
            case EaseType.easeInCirc: return -d * (Mathf.Sqrt(1 - v * v) - 1) + start;
            case EaseType.easeOutCirc: v--; return d * Mathf.Sqrt(1 - v * v) + start;
            case EaseType.easeInOutCirc:
                v /= .5f;
                if (v < 1) return -d * 0.5f * (Mathf.Sqrt(1 - v * v) - 1) + start;
                v -= 2;
                return d * 0.5f * (Mathf.Sqrt(1 - v * v) + 1) + start;
            default: return Mathf.Lerp(start, end, v);
        }
    }
}
