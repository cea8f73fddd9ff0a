// Stand-in for NGUI 3.x: UIPopupList, a choice among items. A click opens the list as a child
// "Drop-down List" with one labelled child per item (a click on one selects it and closes the list); a
// change of the selection fires onChange with UIPopupList.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public const string ListName = "Drop-down List";

    public static UIPopupList current;
    static UIPopupList s_open;

    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string m_selectedItem;

    [System.NonSerialized] GameObject m_child;
    [System.NonSerialized] bool m_executing;

    /// <summary>True while a list is shown (also while the choice made in it is reported).</summary>
    public static bool isOpen
    {
        get { return s_open != null && s_open.m_child != null; }
    }

    public string value
    {
        get { return m_selectedItem; }
        set { Set(value); }
    }

    /// <summary>The data added with the selected item.</summary>
    public object data
    {
        get
        {
            int index = items.IndexOf(m_selectedItem);
            return index > -1 && index < itemData.Count ? itemData[index] : null;
        }
    }

    public void Set(string value, bool notify = true)
    {
        if (m_selectedItem == value)
            return;
        m_selectedItem = value;
        if (m_selectedItem == null)
            return;
        if (notify)
            TriggerCallbacks();
    }

    protected void TriggerCallbacks()
    {
        if (m_executing)
            return;
        m_executing = true;
        UIPopupList old = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = old;
            m_executing = false;
        }
    }

    public virtual void Clear()
    {
        items.Clear();
        itemData.Clear();
    }

    public virtual void AddItem(string text)
    {
        items.Add(text);
        itemData.Add(null);
    }

    public virtual void AddItem(string text, object data)
    {
        items.Add(text);
        itemData.Add(data);
    }

    protected virtual void Start()
    {
        // The first item is chosen when nothing is; the choice is reported once.
        if (string.IsNullOrEmpty(m_selectedItem))
        {
            if (items.Count > 0)
                value = items[0];
        }
        else
        {
            string s = m_selectedItem;
            m_selectedItem = null;
            value = s;
        }
    }

    protected virtual void OnDisable()
    {
        Close();
    }

    void OnClick()
    {
        if (m_child == null)
            Show();
        else
            Close();
    }

    public void Show()
    {
        if (!enabled || !gameObject.activeInHierarchy || m_child != null || items.Count == 0)
            return;
        if (s_open != null)
            s_open.Close();
        s_open = this;
        m_child = NGUITools.AddChild(gameObject);
        m_child.name = ListName;
        for (int i = 0; i < items.Count; ++i)
        {
            string item = items[i];
            GameObject entry = NGUITools.AddChild(m_child);
            entry.name = item;
            entry.transform.localPosition = new Vector3(0f, -20f * (i + 1), 0f);
            entry.AddComponent<UILabel>().text = item;
            entry.AddComponent<BoxCollider>();
            UIEventListener.Get(entry).onClick = go => Select(item);
        }
    }

    void Select(string item)
    {
        Set(item);
        Close();
    }

    public void Close()
    {
        if (m_child == null)
            return;
        NGUITools.Destroy(m_child);
        m_child = null;
        if (s_open == this)
            s_open = null;
    }
}
