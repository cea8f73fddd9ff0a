// Stand-in for NGUI 3.x: UIButtonColor (state colours) and UIButton (onClick, enabled state, state sprites).
// A press is OnPress(bool) and a click OnClick(), the messages NGUI's UICamera (here: Host's tap) sends.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    [System.NonSerialized] protected Color m_defaultColor;
    [System.NonSerialized] protected State m_state = State.Normal;
    [System.NonSerialized] protected UIWidget m_widget;
    [System.NonSerialized] protected bool m_initDone;

    public State state
    {
        get { return m_state; }
        set { SetState(value, false); }
    }

    public Color defaultColor
    {
        get
        {
            if (!m_initDone)
                OnInit();
            return m_defaultColor;
        }
        set
        {
            if (!m_initDone)
                OnInit();
            m_defaultColor = value;
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected virtual void Awake()
    {
        if (!m_initDone)
            OnInit();
    }

    protected virtual void OnInit()
    {
        m_initDone = true;
        if (tweenTarget == null)
            tweenTarget = gameObject;
        m_widget = tweenTarget.GetComponent<UIWidget>();
        if (m_widget != null)
            m_defaultColor = m_widget.color;
    }

    protected virtual void OnDisable()
    {
        if (m_initDone && tweenTarget != null)
            SetState(State.Normal, true);
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isEnabled)
            return;
        if (!m_initDone)
            OnInit();
        SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!m_initDone)
            OnInit();
        if (m_state != state)
        {
            m_state = state;
            UpdateColor(instant);
        }
    }

    /// <summary>Gives the target widget the colour of the state (at once: nothing is drawn in between).</summary>
    public void UpdateColor(bool instant)
    {
        if (m_widget == null)
            return;
        switch (m_state)
        {
            case State.Hover: m_widget.color = hover; break;
            case State.Pressed: m_widget.color = pressed; break;
            case State.Disabled: m_widget.color = disabledColor; break;
            default: m_widget.color = m_defaultColor; break;
        }
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    [System.NonSerialized] UISprite m_sprite;
    [System.NonSerialized] string m_normalSprite;

    /// <summary>Enabled and clickable: the button's collider, which a touch needs, is enabled too.</summary>
    public override bool isEnabled
    {
        get
        {
            if (!enabled)
                return false;
            Collider col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set
        {
            if (isEnabled == value)
                return;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                foreach (UIButton b in GetComponents<UIButton>())
                    b.SetState(value ? State.Normal : State.Disabled, false);
            }
            else
            {
                enabled = value;
            }
        }
    }

    public string normalSprite
    {
        get
        {
            if (!m_initDone)
                OnInit();
            return m_normalSprite;
        }
        set
        {
            if (!m_initDone)
                OnInit();
            m_normalSprite = value;
            if (m_state == State.Normal)
                SetSprite(value);
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        m_sprite = m_widget as UISprite;
        if (m_sprite != null)
            m_normalSprite = m_sprite.spriteName;
    }

    protected virtual void OnEnable()
    {
        if (!isEnabled)
            SetState(State.Disabled, true);
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try
            {
                EventDelegate.Execute(onClick);
            }
            finally
            {
                current = null;
            }
        }
    }

    public override void SetState(State state, bool immediate)
    {
        base.SetState(state, immediate);
        switch (state)
        {
            case State.Normal: SetSprite(m_normalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? m_normalSprite : hoverSprite); break;
            case State.Pressed: SetSprite(pressedSprite); break;
            case State.Disabled: SetSprite(disabledSprite); break;
        }
    }

    void SetSprite(string sp)
    {
        if (m_sprite != null && !string.IsNullOrEmpty(sp) && m_sprite.spriteName != sp)
            m_sprite.spriteName = sp;
    }
}
