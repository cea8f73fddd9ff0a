// Stand-in for NGUI 3.x: UIInput, a text field shown through its label. Setting value cuts it to
// characterLimit, shows it (or the default text when empty) and fires onChange; Submit() fires onSubmit,
// each with UIInput.current set. There is no keyboard: Host's type command sets value and submits.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum KeyboardType
    {
        Default = 0,
        ASCIICapable = 1,
        NumbersAndPunctuation = 2,
        URL = 3,
        NumberPad = 4,
        PhonePad = 5,
        NamePhonePad = 6,
        EmailAddress = 7,
    }

    public enum OnReturnKey
    {
        Default,
        Submit,
        NewLine,
    }

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public KeyboardType keyboardType = KeyboardType.Default;
    public OnReturnKey onReturnKey = OnReturnKey.Default;
    /// <summary>The most characters the value holds (0: no limit).</summary>
    public int characterLimit;
    public Color activeTextColor = Color.white;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string m_value = "";

    [System.NonSerialized] protected string m_defaultText = "";
    [System.NonSerialized] protected Color m_defaultColor = Color.white;
    [System.NonSerialized] protected bool m_doInit = true;

    public string value
    {
        get
        {
            if (m_doInit)
                Init();
            return m_value;
        }
        set
        {
            if (m_doInit)
                Init();
            value = Validate(value);
            if (m_value != value)
            {
                m_value = value;
                UpdateLabel();
                ExecuteOnChange();
            }
        }
    }

    /// <summary>The text the label shows while the value is empty (at first, the label's own text).</summary>
    public string defaultText
    {
        get
        {
            if (m_doInit)
                Init();
            return m_defaultText;
        }
        set
        {
            if (m_doInit)
                Init();
            m_defaultText = value;
            UpdateLabel();
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        // Selecting only sets the static selection and redraws the label; in NGUI it sets
        // UICamera.selectedObject, which sends OnSelect to the field.
        set
        {
            if (value)
                selection = this;
            else if (selection == this)
                selection = null;
            UpdateLabel();
        }
    }

    protected void Init()
    {
        if (m_doInit && label != null)
        {
            m_doInit = false;
            m_defaultText = label.text;
            m_defaultColor = label.color;
        }
    }

    protected virtual void Start()
    {
        if (m_doInit)
            Init();
        UpdateLabel();
    }

    protected virtual void OnDisable()
    {
        if (selection == this)
            selection = null;
    }

    /// <summary>The value cut to the character limit.</summary>
    protected string Validate(string val)
    {
        if (string.IsNullOrEmpty(val))
            return "";
        if (characterLimit > 0 && val.Length > characterLimit)
            return val.Substring(0, characterLimit);
        return val;
    }

    public void Submit()
    {
        if (NGUITools.GetActive(this))
        {
            if (current == null)
            {
                current = this;
                try
                {
                    EventDelegate.Execute(onSubmit);
                }
                finally
                {
                    current = null;
                }
            }
        }
    }

    protected void ExecuteOnChange()
    {
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }

    public void UpdateLabel()
    {
        if (label == null)
            return;
        if (m_doInit)
            Init();
        bool selected = isSelected;
        bool isEmpty = string.IsNullOrEmpty(m_value);
        label.color = (isEmpty && !selected) ? m_defaultColor : activeTextColor;
        if (isEmpty)
            label.text = selected ? "" : m_defaultText;
        else
            label.text = m_value;
    }

    public void RemoveFocus()
    {
        isSelected = false;
    }
}
