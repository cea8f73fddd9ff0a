/*
 * Gathers the jewel arithmetic. BonusCategory maps effect-type bytes to stats, the nested models
 * price selling and enhancing, and the outer methods compute stat increments and the active set
 * effects. The set-effect table is held in comboEffectDatas, which stays empty until Initialize
 * loads gem_combo, so GetComboEffectData and GetComboEffects find nothing before that call.
 * Enhancement prices come from JewelEnhancementData rows and may be lowered by a running gem
 * campaign.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 宝石の計算(G.JewelInventory.Util): 効果の種類と能力値の対応、効果による能力値の増分、セット効果の判定、
/// 売値と強化費用。
/// </summary>
public class JewelUtil
{
    /// <summary>
    /// 宝石の効果で上がる能力値。値は効果の種類(gemtypedata の type、gem_combo の effect_type)と同じ。
    /// </summary>
    public enum BonusCategory : byte
    {
        None = 0,
        Hp,
        Attack,
        Defense,
        Accuracy,
        Evasion,
        Critical,
        Technique,
    }

    /// <summary>
    /// 売値・サブ効果のランク
    /// </summary>
    public class JewelInventoryModel
    {
        /// <summary>
        /// レア度 r の売値は configdata の JEWEL_SELL_PRICE_PARAM_ID + r の値。
        /// </summary>
        public const uint JEWEL_SELL_PRICE_PARAM_ID = 24700;

        public uint GetRarityPrice( JewelInfo jewel )
        {
            // Rarity 3, for example, reads config parameter 24703.
            return G.configParamHolder.Param<uint>( JEWEL_SELL_PRICE_PARAM_ID + jewel.Master.rarity, 1 );
        }

        /// <summary>
        /// サブ効果は宝石のティア(レベル帯)に応じて強くなる。
        /// </summary>
        public int GetSubJewelEffectRank( JewelInfo jewel )
        {
            return jewel.GetJewelTier();
        }
    }

    /// <summary>
    /// 強化費用
    /// </summary>
    public class JewelEnhanceModel
    {
        /// <summary>
        /// 今のレア度とレベルの費用。強化費用割引のキャンペーン中は割引き(切り上げ)。最大レベルなどで行が無ければ0。
        /// </summary>
        public uint CalcJewelEnhancePrice( JewelInfo jewel )
        {
            JewelEnhancementData data = JewelEnhancementData.GetJewelEnhancementData( jewel );
            // When there is no row for the jewel's rarity and level, the price is 0.
            if ( data == null )
            {
                return 0;
            }
            uint price = data.Cost;
            CampaignInfo campaignInfo = G.CampaignModel.GetCampaignInfoByCategoryAndType( CampaignModel.eCampaignCategory.Gem, Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT );
            if ( campaignInfo != null )
            {
                // Example, if the effect power is a fraction: a cost of 1005 with power 0.15 gives
                // 1005 - 150.75 = 854.25, which becomes 855.
                price = (uint)Mathf.CeilToInt( price - price * campaignInfo.GetEffectPower() );
            }
            return price;
        }
    }

    /// <summary>
    /// Keyed by series. It is empty until Initialize, and Initialize replaces the whole dictionary.
    /// </summary>
    Dictionary<byte, JewelComboEffectData> comboEffectDatas = new Dictionary<byte, JewelComboEffectData>();

    public JewelUtil()
    {
        InventoryModel = new JewelInventoryModel();
        EnhanceModel = new JewelEnhanceModel();
    }

    public JewelInventoryModel InventoryModel { get; private set; }

    public JewelEnhanceModel EnhanceModel { get; private set; }

    /// <summary>
    /// セット効果の表(gem_combo)を読む。
    /// </summary>
    public void Initialize()
    {
        comboEffectDatas = JewelComboEffectData.LoadFromCsv();
    }

    public BonusCategory MatchBonusCategory( byte optionId )
    {
        // IsDefined works here because optionId has the enum's byte type. 2 gives Attack, while an
        // undefined value such as 9 gives None.
        return System.Enum.IsDefined( typeof( BonusCategory ), optionId ) ? (BonusCategory)optionId : BonusCategory.None;
    }

    public BonusCategory MatchComboBonusCategory( byte effectType )
    {
        // Set effects use the same numbering as single effects, so this only delegates.
        return MatchBonusCategory( effectType );
    }

    /// <summary>
    /// 効果の種類に当たる能力値を、基本値の power % だけ上げた増分。ほかの能力値は0。
    /// </summary>
    public ItemBattleStatus CalcEffectBonusStatusDiff( ItemBattleStatus baseStatus, byte effectType, ushort power )
    {
        ItemBattleStatus diff = new ItemBattleStatus();
        switch ( MatchBonusCategory( effectType ) )
        {
            // For atk 250 and power 12 the increment is 250 * 12 / 100 = 30.
            case BonusCategory.Hp: diff.hp = baseStatus.hp * power / 100; break;
            case BonusCategory.Attack: diff.atk = baseStatus.atk * power / 100; break;
            case BonusCategory.Defense: diff.def = baseStatus.def * power / 100; break;
            case BonusCategory.Accuracy: diff.accuracy = baseStatus.accuracy * power / 100; break;
            case BonusCategory.Evasion: diff.evasion = baseStatus.evasion * power / 100; break;
            case BonusCategory.Critical: diff.critical = baseStatus.critical * power / 100; break;
            case BonusCategory.Technique: diff.technique = baseStatus.technique * power / 100; break;
        }
        return diff;
    }

    public JewelComboEffectData GetComboEffectData( byte series )
    {
        JewelComboEffectData data;
        // On a miss, TryGetValue leaves data null, which GetComboEffects treats as a series
        // without a set effect.
        comboEffectDatas.TryGetValue( series, out data );
        return data;
    }

    /// <summary>
    /// 同じ系列の宝石が必要数そろった系列ごとのセット効果。強さは、そろった宝石のうちティアの高い方から
    /// 必要数番目の宝石のティアで決まる。null の宝石は数えない。
    /// </summary>
    public List<JewelComboEffectInfo> GetComboEffects( List<JewelInfo> jewels )
    {
        List<JewelComboEffectInfo> combos = new List<JewelComboEffectInfo>();
        foreach ( var group in jewels.Where( jewel => jewel != null ).GroupBy( jewel => jewel.Master.series ) )
        {
            JewelComboEffectData data = GetComboEffectData( group.Key );
            // A needCount of 0 is skipped because ElementAt(needCount - 1) would need index -1.
            // The count check keeps the index inside the group.
            if ( data == null || data.needCount == 0 || group.Count() < data.needCount )
            {
                continue;
            }
            // Example with needCount 3 and tiers 2, 0, 1, 2: sorted descending they are 2, 2, 1,
            // 0, and element 2 is tier 1, the weakest of the best three.
            byte tier = group.Select( jewel => jewel.GetJewelTier() ).OrderByDescending( value => value ).ElementAt( data.needCount - 1 );
            combos.Add( new JewelComboEffectInfo( data, (JewelInfo.JewelTierType)tier ) );
        }
        return combos;
    }

    /// <summary>
    /// ランダムソケットの宝石(マスターIDだけのもの)。0 は null。
    /// </summary>
    public JewelInfo GetRamdomJewelInfo( ushort masterJewelId )
    {
        if ( masterJewelId == 0 )
        {
            return null;
        }
        // Each call with a non-zero id builds a new JewelInfo, so callers never share one.
        return new JewelInfo( 0, masterJewelId, 1, 0 );
    }

    public string GetJewelTitleSpriteName( JewelInfo jewel )
    {
        // Tier 2, for example, gives the sprite txt_gemTitle_2.
        return string.Format( "txt_gemTitle_{0}", jewel.GetJewelTier() );
    }
}
