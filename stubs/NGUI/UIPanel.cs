// Stand-in for NGUI 3.x: UIPanel (alpha, depth, clipping region) and UIDrawCall's clipping modes.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] float m_alpha = 1f;
    [SerializeField] int m_depth;
    [SerializeField] UIDrawCall.Clipping m_clipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 m_clipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 m_clipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 m_clipOffset = Vector2.zero;

    public override float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return m_clipping; }
        set { m_clipping = value; }
    }

    /// <summary>Centre (x, y) and size (z, w) of the clipped area, before the clip offset.</summary>
    public Vector4 baseClipRegion
    {
        get { return m_clipRange; }
        set { m_clipRange = value; }
    }

    /// <summary>The clipped area with the clip offset added.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (m_clipping == UIDrawCall.Clipping.None)
            {
                Vector2 size = GetViewSize();
                return new Vector4(m_clipOffset.x, m_clipOffset.y, size.x, size.y);
            }
            return new Vector4(m_clipRange.x + m_clipOffset.x, m_clipRange.y + m_clipOffset.y, m_clipRange.z, m_clipRange.w);
        }
    }

    public Vector2 clipOffset
    {
        get { return m_clipOffset; }
        set { m_clipOffset = value; }
    }

    public Vector2 clipSoftness
    {
        get { return m_clipSoftness; }
        set { m_clipSoftness = value; }
    }

    /// <summary>The size of the clipped area, or of the screen when nothing is clipped.</summary>
    public Vector2 GetViewSize()
    {
        if (m_clipping != UIDrawCall.Clipping.None)
            return new Vector2(m_clipRange.z, m_clipRange.w);
        return NGUITools.screenSize;
    }

    public override Vector3[] worldCorners
    {
        get
        {
            // NGUI takes the corners of an unclipped panel from its anchor camera's view. This
            // stub always builds them from finalClipRegion around the panel's transform, in NGUI's
            // order: bottom left, top left, top right, bottom right.
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f;
            float y0 = r.y - r.w * 0.5f;
            float x1 = x0 + r.z;
            float y1 = y0 + r.w;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(x0, y0, 0f),
                t.TransformPoint(x0, y1, 0f),
                t.TransformPoint(x1, y1, 0f),
                t.TransformPoint(x1, y0, 0f),
            };
        }
    }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        TextureMask = 1,
        SoftClip = 3,
        ConstrainButDontClip = 4,
    }
}
