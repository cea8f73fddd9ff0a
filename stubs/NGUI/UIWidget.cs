// Stand-in for NGUI 3.x: UIRect and the widgets (UIWidget, UIBasicSprite, UISprite, UI2DSprite, UITexture,
// UILabel). They keep their state in serialized fields and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>The alpha with the alpha of every rect above it multiplied in.</summary>
    public virtual float finalAlpha
    {
        get
        {
            UIRect p = parent;
            return p != null ? p.finalAlpha * alpha : alpha;
        }
    }

    /// <summary>The nearest rect above this one.</summary>
    public UIRect parent
    {
        get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent.gameObject); }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public abstract Vector3[] worldCorners { get; }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color m_color = Color.white;
    [SerializeField] protected Pivot m_pivot = Pivot.Center;
    [SerializeField] protected int m_width = 100;
    [SerializeField] protected int m_height = 100;
    [SerializeField] protected int m_depth;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public override float alpha
    {
        get { return m_color.a; }
        set { m_color.a = value; }
    }

    public Pivot pivot
    {
        get { return m_pivot; }
        set { m_pivot = value; }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    public virtual int width
    {
        get { return m_width; }
        set { m_width = value < 2 ? 2 : value; }
    }

    public virtual int height
    {
        get { return m_height; }
        set { m_height = value < 2 ? 2 : value; }
    }

    public UIPanel panel
    {
        get { return NGUITools.FindInParents<UIPanel>(gameObject); }
    }

    /// <summary>The depth raycasts sort by: the widget's depth within its panel's.</summary>
    public int raycastDepth
    {
        get
        {
            UIPanel p = panel;
            return p != null ? m_depth + p.depth * 1000 : m_depth;
        }
    }

    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    /// <summary>Offset of the pivot in the widget's rectangle (0..1 from the bottom left).</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)m_pivot;
            float x = p % 3 == 0 ? 0f : (p % 3 == 1 ? 0.5f : 1f);
            float y = p / 3 == 0 ? 1f : (p / 3 == 1 ? 0.5f : 0f);
            return new Vector2(x, y);
        }
    }

    /// <summary>Bottom left, top left, top right, bottom right in world space.</summary>
    public override Vector3[] worldCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * m_width;
            float y0 = -offset.y * m_height;
            float x1 = x0 + m_width;
            float y1 = y0 + m_height;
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

    /// <summary>Snaps the position to whole pixels and the scale to one, as NGUI does.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
    }
}

public abstract class UIBasicSprite : UIWidget
{
    [SerializeField] protected float m_fillAmount = 1f;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string m_spriteName;

    public string spriteName
    {
        get { return m_spriteName; }
        set { m_spriteName = value; }
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] Sprite m_sprite;

    public Sprite sprite2D
    {
        get { return m_sprite; }
        set { m_sprite = value; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture m_texture;

    public virtual Texture mainTexture
    {
        get { return m_texture; }
        set { m_texture = value; }
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string m_text = "";
    [SerializeField] int m_maxLineCount;
    [SerializeField] int m_fontSize = 16;
    [SerializeField] Color m_effectColor = Color.black;

    /// <summary>The text shown; never null (null sets the empty string).</summary>
    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }

    public int maxLineCount
    {
        get { return m_maxLineCount; }
        set { m_maxLineCount = value; }
    }

    public int fontSize
    {
        get { return m_fontSize; }
        set { m_fontSize = value; }
    }

    public Color effectColor
    {
        get { return m_effectColor; }
        set { m_effectColor = value; }
    }

    /// <summary>Prepares NGUI's text settings for measuring; nothing is measured here.</summary>
    public void UpdateNGUIText()
    {
    }
}
