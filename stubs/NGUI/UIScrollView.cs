// Stand-in for NGUI 3.x: UIScrollView (drag amount, bounds of its widgets, scroll bars), UIDragScrollView
// and UICenterOnChild. There is no dragging: positions change only by the calls the game makes, at once.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    [System.NonSerialized] public UICenterOnChild centerOnChild;

    [System.NonSerialized] UIPanel m_panel;
    [System.NonSerialized] bool m_ignoreCallbacks;

    public UIPanel panel
    {
        get
        {
            if (m_panel == null)
                m_panel = GetComponent<UIPanel>();
            return m_panel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// <summary>The bounds of the active widgets below, in the scroll view's own space.</summary>
    public virtual Bounds bounds
    {
        get
        {
            Transform self = transform;
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                if (!w.enabled)
                    continue;
                foreach (Vector3 corner in w.worldCorners)
                {
                    Vector3 v = self.InverseTransformPoint(corner);
                    if (!any)
                    {
                        min = v;
                        max = v;
                        any = true;
                    }
                    else
                    {
                        min = Vector3.Min(min, v);
                        max = Vector3.Max(max, v);
                    }
                }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    void Start()
    {
        if (horizontalScrollBar != null)
            EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
        if (verticalScrollBar != null)
            EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
    }

    public void OnScrollBar()
    {
        if (m_ignoreCallbacks)
            return;
        m_ignoreCallbacks = true;
        float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
        float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
        SetDragAmount(x, y, false);
        m_ignoreCallbacks = false;
    }

    /// <summary>Scrolls so that (x, y) of the content (0..1, from the top left) is at the view's edge.</summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null)
            return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y)
            return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x;
            right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y;
            top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally)
                pos.x += clip.x - ox;
            if (canMoveVertically)
                pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally)
            clip.x = ox;
        if (canMoveVertically)
            clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
        if (updateScrollbars)
        {
            // NGUI works out each bar's value and barSize from the bounds and the view. This stub
            // writes x and y straight into the bars and leaves barSize as it is. m_ignoreCallbacks
            // stops OnScrollBar from moving the view a second time.
            m_ignoreCallbacks = true;
            if (horizontalScrollBar != null)
                horizontalScrollBar.value = x;
            if (verticalScrollBar != null)
                verticalScrollBar.value = y;
            m_ignoreCallbacks = false;
        }
    }

    /// <summary>Back to the top left of the content.</summary>
    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this))
            return;
        // NGUI aims at the corner given by contentPivot. This stub has no pivot and always uses
        // (0, 0), which is what NGUI's default top-left pivot gives.
        SetDragAmount(0f, 0f, false);
        SetDragAmount(0f, 0f, true);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    /// <summary>
    /// NGUI's UIDragScrollView also passes presses, drags and scroll-wheel events on to the scroll
    /// view. This stub only finds the scroll view, so nothing on this object moves it.
    /// </summary>
    void Start()
    {
        if (scrollView == null)
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    [System.NonSerialized] UIScrollView m_scrollView;
    [System.NonSerialized] GameObject m_centeredObject;

    public GameObject centeredObject
    {
        get { return m_centeredObject; }
    }

    void Start()
    {
        Recenter();
    }

    void OnEnable()
    {
        if (m_scrollView != null)
        {
            m_scrollView.centerOnChild = this;
            Recenter();
        }
    }

    void OnDisable()
    {
        if (m_scrollView != null)
            m_scrollView.centerOnChild = null;
    }

    void OnDragFinished()
    {
        if (enabled)
            Recenter();
    }

    /// <summary>Centres the active child closest to the centre of the view.</summary>
    public void Recenter()
    {
        if (m_scrollView == null)
        {
            m_scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (m_scrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work");
                enabled = false;
                return;
            }
            m_scrollView.centerOnChild = this;
            m_scrollView.onDragFinished += OnDragFinished;
        }
        if (m_scrollView.panel == null || transform.childCount == 0)
            return;
        // NGUI can also move on a page after a quick drag, by nextPageThreshold. This stub only
        // picks the active child nearest the view's centre.
        Vector3 panelCenter = PanelCenter();
        float min = float.MaxValue;
        Transform closest = null;
        UIGrid grid = GetComponent<UIGrid>();
        List<Transform> children = grid != null ? grid.GetChildList() : null;
        if (children == null)
        {
            children = new List<Transform>();
            foreach (Transform t in transform)
                children.Add(t);
        }
        foreach (Transform t in children)
        {
            if (!t.gameObject.activeInHierarchy)
                continue;
            float sqrDist = Vector3.SqrMagnitude(t.position - panelCenter);
            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
            }
        }
        CenterOn(closest, panelCenter);
    }

    Vector3 PanelCenter()
    {
        Vector3[] corners = m_scrollView.panel.worldCorners;
        return (corners[2] + corners[0]) * 0.5f;
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && m_scrollView != null && m_scrollView.panel != null)
        {
            UIPanel p = m_scrollView.panel;
            Transform panelTrans = p.cachedTransform;
            m_centeredObject = target.gameObject;
            Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
            if (!m_scrollView.canMoveHorizontally)
                localOffset.x = 0f;
            if (!m_scrollView.canMoveVertically)
                localOffset.y = 0f;
            localOffset.z = 0f;
            // The panel moves there at once (NGUI springs it); the clip region moves the other way.
            panelTrans.localPosition = panelTrans.localPosition - localOffset;
            Vector2 cr = p.clipOffset;
            p.clipOffset = new Vector2(cr.x + localOffset.x, cr.y + localOffset.y);
        }
        else
        {
            m_centeredObject = null;
        }
        if (onCenter != null)
            onCenter(m_centeredObject);
    }

    public void CenterOn(Transform target)
    {
        if (m_scrollView != null && m_scrollView.panel != null)
            CenterOn(target, PanelCenter());
    }
}
