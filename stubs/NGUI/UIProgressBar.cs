// Stand-in for NGUI 3.x: UIProgressBar and its kinds UISlider and UIScrollBar. The value (0..1) is kept;
// a change fires onChange with UIProgressBar.current set (Start reports the first value once).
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
}

public class UISlider : UIProgressBar
{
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
