/*
 * Every frame, in the editor as well, copies this object's local X scale into the sprite's fill
 * amount.
 */
using UnityEngine;

/// <summary>
/// 通过UITWEEN动画移动物体 来更新对应的SPR的FILL值.
/// </summary>
[ExecuteInEditMode]
public class Art_localScaleXToFillAmount : MonoBehaviour
{
    public UISprite nguiSprite;
	void Update ()
	{
        if (nguiSprite != null)
        {
            nguiSprite.fillAmount = this.transform.localScale.x;
        }
	}
}
