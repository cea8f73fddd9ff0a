// Stand-in for NGUI 3.x: EventDelegate, the serializable callback that buttons, toggles, inputs and
// tweens keep in their lists (a MonoBehaviour target and method name survive Instantiate; a plain
// delegate does not, as in NGUI).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour m_target;
    [SerializeField] string m_methodName;
    public bool oneShot;

    [NonSerialized] Callback m_cachedCallback;
    [NonSerialized] bool m_rawDelegate;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return m_target; }
        set { m_target = value; m_cachedCallback = null; m_rawDelegate = false; }
    }

    public string methodName
    {
        get { return m_methodName; }
        set { m_methodName = value; m_cachedCallback = null; m_rawDelegate = false; }
    }

    public bool isValid
    {
        get
        {
            return (m_rawDelegate && m_cachedCallback != null) || (m_target != null && !string.IsNullOrEmpty(m_methodName));
        }
    }

    public bool isEnabled
    {
        get
        {
            if (m_rawDelegate && m_cachedCallback != null)
                return true;
            if (m_target == null)
                return false;
            return m_target.enabled;
        }
    }

    static string GetMethodName(Callback callback)
    {
        return callback.Method.Name;
    }

    public void Set(Callback call)
    {
        Clear();
        if (call == null)
            return;
        m_target = call.Target as MonoBehaviour;
        if (m_target == null)
        {
            // A lambda or a method of a plain object: kept as it is, not serialized.
            m_rawDelegate = true;
            m_cachedCallback = call;
            m_methodName = null;
        }
        else
        {
            m_methodName = GetMethodName(call);
            m_cachedCallback = call;
            m_rawDelegate = false;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        m_target = target;
        m_methodName = methodName;
    }

    public void Clear()
    {
        m_target = null;
        m_methodName = null;
        m_rawDelegate = false;
        m_cachedCallback = null;
    }

    Callback Cache()
    {
        if (m_cachedCallback == null && !m_rawDelegate && m_target != null && !string.IsNullOrEmpty(m_methodName))
        {
            for (Type type = m_target.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(m_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null && method.ReturnType == typeof(void))
                {
                    m_cachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), m_target, method);
                    break;
                }
            }
        }
        return m_cachedCallback;
    }

    /// <summary>Calls the delegate; false when there is nothing to call.</summary>
    public bool Execute()
    {
        if (!m_rawDelegate && m_target == null)
            return false;
        Callback call = Cache();
        if (call == null)
            return false;
        call();
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
            return !isValid;
        Callback callback = obj as Callback;
        if (callback != null)
        {
            if (callback.Equals(m_cachedCallback))
                return true;
            MonoBehaviour mb = callback.Target as MonoBehaviour;
            return mb != null && m_target == mb && string.Equals(m_methodName, GetMethodName(callback));
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
            return ReferenceEquals(this, del) || (m_target == del.m_target && string.Equals(m_methodName, del.m_methodName) && (m_target != null || Equals(m_cachedCallback, del.m_cachedCallback)));
        return false;
    }

    public override int GetHashCode()
    {
        return 0;
    }

    public override string ToString()
    {
        if (m_target != null)
            return m_target.GetType().Name + "/" + m_methodName;
        return m_rawDelegate && m_cachedCallback != null ? "[delegate]" : null;
    }

    /// <summary>Calls every delegate of the list in order; one-shot entries are removed once called.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                    break;
                if (list[i] != del)
                    continue;
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null)
            return false;
        foreach (EventDelegate del in list)
        {
            if (del != null && del.isValid)
                return true;
        }
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null)
            return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return null;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(callback))
                return existing;
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        Add(list, ev, ev.oneShot);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return;
        }
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.Equals(ev))
                return;
        }
        EventDelegate copy = new EventDelegate();
        copy.m_target = ev.m_target;
        copy.m_methodName = ev.m_methodName;
        copy.m_cachedCallback = ev.m_cachedCallback;
        copy.m_rawDelegate = ev.m_rawDelegate;
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null)
            return false;
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate del = list[i];
            if (del != null && del.Equals(ev))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
