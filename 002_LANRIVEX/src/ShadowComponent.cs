/*
 * Keeps a shadow object under a character's hips. `Attach` finds the hips, creates the shadow from
 * a loaded prefab, parents it to the character, and sets its base size. It also raises the
 * reference height by the hips' starting height. `Update` then runs every frame: it follows the
 * hips on x and z, hides the shadow when the hips are below zero or the shadow is switched off,
 * and shrinks the shadow as the hips rise. `SetActive` and `Detach` act only once a shadow exists.
 */
using UnityEngine;

[RequireComponent(typeof(ShadowComponent))]
public class ShadowComponent : MonoBehaviour
{
    public Transform m_hips;
    public GameObject m_shadow;

    // 影のサイズ
    private float m_size;
    // 影の有効/無効
    private bool m_isActive;
    // 調整用の高さオフセット
    private float m_y = 5.0f;
    // 影のスケール最小値
    private float SHADOW_SCALE_MIN = 0.3f;
    // 影の高さ位置
    private float SHADOW_Y = 0.03125f;


    // Use this for initialization
    private void Awake()
    {

    }


    // Update is called once per frame
    public void Update()
    {
        // Before `Attach` succeeds, the frame does nothing.
        if (this.m_shadow == null || this.m_hips == null)
        {
            return;
        }

        // Hiding does not stop the position and scale updates below; they still run on the hidden
        // shadow.
        if (this.m_hips.position.y < 0 || this.m_isActive == false)
        {
            // 足の高さが0未満の場合は非表示
            this.m_shadow.SetActive(false);
        }
        else
        {
            // Calls `SetActive` only when the shadow is actually hidden.
            if (this.m_shadow.activeSelf == false)
            {
                this.m_shadow.SetActive(true);
            }
        }
        // 影の位置
        this.m_shadow.transform.localPosition = new Vector3(this.m_hips.localPosition.x, this.m_shadow.transform.localPosition.y, this.m_hips.localPosition.z);

        // 影の見え方の調整値
        float ratio = (this.m_y - this.m_hips.position.y) / this.m_y;
        // ratio = (m_y - hipsY) / m_y, clamped to 0.3..1. With `m_y` 6: hips at 3 give 0.5, hips
        // at 5.5 give 0.083, raised to 0.3, and hips at 0 give 1.
        if (ratio >= 1) { ratio = 1.0f; }
        if (ratio < SHADOW_SCALE_MIN) { ratio = SHADOW_SCALE_MIN; }

        // 影のサイズ
        this.m_shadow.transform.localScale = Vector3.one * (this.m_size * ratio);
    }


    public bool Attach(GameObject target, float size)
    {
        if (target == null)
        {
            return false;
        }

        // プレイヤーの足の場所を取得しておく
        this.m_hips = target.transform.Find("root/hips");
        if (this.m_hips == null)
        {
            return false;
        }

        // The prefab is loaded from Resources on every call.
        this.m_shadow = Instantiate((GameObject)Resources.Load("System/Shadow1"));
        this.m_shadow.name = "Shadow";

        // キャラクタモデルに追従するように、Parentに指定
        this.m_shadow.transform.parent = target.transform;
        // Lifts the shadow slightly above the character's origin.
        this.m_shadow.transform.localPosition = Vector3.up * this.SHADOW_Y;

        // サイズ調整
        Transform colTransform = target.transform.Find("root/hit_shadow");
        if (colTransform != null)
        {
            // プレイヤー自身の影のサイズに合わせるため、1/100する
            this.m_size = colTransform.transform.localScale.x / 100.0f;
            this.m_shadow.transform.localScale = Vector3.one * m_size;
        }
        else
        {
            this.m_size = size;
            this.m_shadow.transform.localScale = Vector3.one * size;
        }
        // `m_y` starts at 5, so hips starting at height 1 give `m_y` 6 and a resting ratio of 5/6.
        this.m_y += this.m_hips.transform.position.y;

        this.m_isActive = true;

        return true;
    }

    public void Detach()
    {
        if (this.m_shadow == null)
        {
            return;
        }
        Destroy(this.m_shadow);
    }

    public void SetActive(bool flag)
    {
        if (this.m_shadow == null)
        {
            return;
        }

        // Only records the flag; the next `Update` shows or hides the shadow.
        this.m_isActive = flag;
    }

    public void SetParent(Transform parent)
    {
        // Unlike the other methods, this one has no null guard.
        this.m_shadow.transform.parent = parent;
    }
}
