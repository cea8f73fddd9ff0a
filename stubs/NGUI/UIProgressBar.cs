// Stand-in for NGUI 3.x: UIProgressBar and its kinds UISlider and UIScrollBar. The value (0..1) is kept;
// a change fires onChange with UIProgressBar.current set (Start reports the first value once); a slider takes
// the value from the pointer when pressed or dragged.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
    }

    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();
    /// <summary>Steps the value snaps to (0 or 1: none).</summary>
    public int numberOfSteps;

    [SerializeField] protected UIWidget m_fg;
    [SerializeField] protected UIWidget m_bg;
    [SerializeField] protected FillDirection m_fill = FillDirection.LeftToRight;
    [SerializeField] protected float m_value = 1f;

    public UIWidget foregroundWidget
    {
        get { return m_fg; }
        set { m_fg = value; }
    }

    public UIWidget backgroundWidget
    {
        get { return m_bg; }
        set { m_bg = value; }
    }

    public FillDirection fillDirection
    {
        get { return m_fill; }
        set { m_fill = value; }
    }

    public float value
    {
        get
        {
            if (numberOfSteps > 1)
                return Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return m_value;
        }
        set { Set(value, true); }
    }

    protected void Set(float input, bool notify)
    {
        float val = Mathf.Clamp01(input);
        if (m_value == val)
            return;
        float before = value;
        m_value = val;
        if (notify && before != value && NGUITools.GetActive(this))
            Notify();
    }

    void Notify()
    {
        if (current != null)
            return;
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

    protected virtual void Start()
    {
        Notify();
    }

    /// <summary>The value at a screen point: where it lies along the foreground widget (without one, the bar's own
    /// widget) as the event camera sees it, in the fill's direction.</summary>
    protected float ScreenToValue(Vector2 screenPos)
    {
        UIWidget widget = m_fg != null ? m_fg : GetComponent<UIWidget>();
        Camera cam = UICamera.currentCamera;
        if (widget == null || cam == null)
            return value;
        Vector3[] corners = widget.worldCorners;
        Vector3 min = cam.WorldToScreenPoint(corners[0]), max = cam.WorldToScreenPoint(corners[2]);
        bool horizontal = m_fill == FillDirection.LeftToRight || m_fill == FillDirection.RightToLeft;
        float diff = horizontal ? (screenPos.x - min.x) / (max.x - min.x) : (screenPos.y - min.y) / (max.y - min.y);
        return m_fill == FillDirection.RightToLeft || m_fill == FillDirection.TopToBottom ? 1f - diff : diff;
    }
}

/// <summary>A press or a drag on the slider's collider sets the value where the pointer is (Input.mousePosition, the
/// position of NGUI's last event), and onChange fires.</summary>
public class UISlider : UIProgressBar
{
    void OnPress(bool isPressed)
    {
        Collider c = GetComponent<Collider>();
        if (c != null && c.enabled)
            value = ScreenToValue(Input.mousePosition);
    }

    void OnDrag(Vector2 delta)
    {
        OnPress(true);
    }
}

public class UIScrollBar : UISlider
{
    [SerializeField] protected float m_size = 1f;

    /// <summary>The part of the whole the visible area is (0..1).</summary>
    public float barSize
    {
        get { return m_size; }
        set { m_size = Mathf.Clamp01(value); }
    }
}
