// Stand-in for NGUI 3.x: UIToggle, a check box or a tab of a group. A click flips it; a change fires
// onChange with UIToggle.current set; turning one of a group on turns the others of that group off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    /// <summary>Toggles with the same non-zero group are radio buttons.</summary>
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [System.NonSerialized] bool m_isActive = true;
    [System.NonSerialized] bool m_started;

    /// <summary>On or off; before Start, the state it will start with.</summary>
    public bool value
    {
        get { return m_started ? m_isActive : startsActive; }
        set
        {
            if (!m_started)
                startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !m_started)
                Set(value);
        }
    }

    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return c != null && c.enabled;
        }
    }

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle toggle in list)
        {
            if (toggle != null && toggle.group == group && toggle.m_isActive)
                return toggle;
        }
        return null;
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        if (m_started)
            return;
        m_isActive = !startsActive;
        m_started = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled && isColliderEnabled)
            value = !value;
    }

    /// <summary>isTween chooses between animating the active sprite and switching it at once; the stand-in switches it at once.</summary>
    public void Set(bool state, bool notify = true, bool isTween = true)
    {
        if (!m_started)
        {
            m_isActive = state;
            startsActive = state;
            if (activeSprite != null)
                activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (m_isActive == state)
            return;
        if (group != 0 && state)
        {
            for (int i = 0, imax = list.Count; i < imax; )
            {
                UIToggle cb = list[i];
                if (cb != this && cb.group == group)
                    cb.Set(false);
                if (list.Count != imax)
                {
                    imax = list.Count;
                    i = 0;
                }
                else
                {
                    ++i;
                }
            }
        }
        m_isActive = state;
        if (activeSprite != null)
            activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            UIToggle before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}
