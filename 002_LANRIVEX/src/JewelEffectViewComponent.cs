using UnityEngine;

/// <summary>
/// One effect of a jewel (main or sub): the effect's sprite and its power.
/// </summary>
public class JewelEffectViewComponent : MonoBehaviour
{
    const string EffectSpriteNameFormat = "txt_setInformation_{0}";

    UISprite effectIcon;
    UILabel effectParam;

    public void Initialize(UISprite icon, UILabel param)
    {
        effectIcon = icon;
        effectParam = param;
    }

    /// <summary>
    /// Shows the jewel's effect of that option; with no jewel or no such option the view is hidden.
    /// </summary>
    public void SetJewel(JewelInfo jewel, JewelTypeInfo.eOptionType optionType)
    {
        bool isShow = jewel != null && jewel.HasJewelOption(optionType);
        SetActive(isShow);
        if (!isShow)
        {
            return;
        }
        effectIcon.spriteName = string.Format(EffectSpriteNameFormat, (byte)jewel.GetOptionType(optionType));
        effectParam.text = "+" + jewel.GetJewelBonusPower(optionType);
    }

    /// <summary>
    /// Shows the effect's category without a power.
    /// </summary>
    public void ShowEmpty(JewelUtil.BonusCategory category)
    {
        effectIcon.spriteName = string.Format(EffectSpriteNameFormat, (byte)category);
        effectParam.text = "-";
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
