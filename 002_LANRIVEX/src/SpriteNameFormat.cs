using LANRIVEX.Tables;

/// <summary>
/// Sprite names of the common icons, built from a table value.
/// </summary>
public static class SpriteNameFormat
{
    /// <summary>
    /// Frame of an equipment item icon by rarity, e.g. 3 gives "ico_itemRarity_3".
    /// </summary>
    public static string GetItemRarityIconName(byte rarity)
    {
        return string.Format("ico_itemRarity_{0}", rarity);
    }

    /// <summary>
    /// Frame of a stacked (etc) item icon by rarity, e.g. 3 gives "ico_etcItemRarity_3".
    /// </summary>
    public static string GetEtcItemRarityIconName(byte rarity)
    {
        return string.Format("ico_etcItemRarity_{0}", rarity);
    }

    public static string GetSmallElementTextSpriteName(eSUBATTRIBUTE element)
    {
        return string.Format("txt_small_element_{0}", (byte)element);
    }

    public static string GetSmallSkillMarkSpriteName(eMARKCATEGORY mark)
    {
        return string.Format("ico_small_skills_mark_{0}", (byte)mark);
    }

    public static string GetTribeSpriteName(eSPECIES species)
    {
        return string.Format("ico_small_tribe_{0}", (byte)species);
    }

    /// <summary>
    /// Rarity logo of the composition (gacha, enhance) result, e.g. 3 gives "txt_compositionResult_rarity_3".
    /// </summary>
    public static string GetCompositionResultRarityLogoSpriteName(byte rarity)
    {
        return string.Format("txt_compositionResult_rarity_{0}", rarity);
    }
}
