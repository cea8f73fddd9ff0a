/*
 * Holds one campaign received from the server as an ActiveCampaign and turns it into values and
 * text for the game. The constructor copies the fields, and the non-null properties turn absent
 * rates into 0. GetEffectPower scales EffectRate by campaign type, GetCampaignText picks a
 * localized template by type, and GetCampaignStaminaParam applies the numerator/denominator
 * discount to a stamina cost. CampaignModel uses IsActiveToday and IsTargetArea to choose which
 * campaigns apply.
 */
using LANRIVEX.Api;
using System;
using System.Collections.Generic;
using System.Linq;

public class CampaignInfo {
    public Nullable< System.Int32 > EffectRateNullable{ get;  set;}

    public List< System.Int32 > DayOfWeeks{ get;  set;}

    public List< System.Int32 > TargetIdsNullable{get;  set;}

    public  Nullable< System.Int32 > RateNumeratorNullable{get;  set;}

    public Nullable< System.Int32 > RateDenominatorNullable{get;  set;}

    public System.Int32 Id { get; set; }
    public System.Int32 Type { get; set; }
    public System.Int32 StartAt { get; set; }
    public System.Int32 EndAt { get; set; }


    /// <summary>
    /// An absent effect rate reads as 0, so the formulas below treat it as no effect.
    /// </summary>
    public System.Int32 EffectRate{
        get {
            return EffectRateNullable ?? 0;
        }
    }

    public System.Int32 RateNumerator{
        get {
            return RateNumeratorNullable ?? 0;
        }
    }

    public System.Int32 RateDenominator{
        get {
            return RateDenominatorNullable ?? 0;
        }
    }

    public CampaignInfo(ActiveCampaign campaign)
    {
        Id = campaign.Id;
        Type = campaign.Type;
        StartAt = campaign.StartAt;
        EndAt = campaign.EndAt;
        // Only the list reference is stored. IsActiveToday and ToString read DayOfWeeks.Count, so
        // they need a non-null list here.
        DayOfWeeks = campaign.DayOfWeeks;

        EffectRateNullable = campaign.EffectRateNullable;
        RateNumeratorNullable = campaign.RateNumeratorNullable;
        RateDenominatorNullable = campaign.RateDenominatorNullable;
        TargetIdsNullable = campaign.TargetIdsNullable;
    }
    /// <summary>
    /// Only item-enhancement experience campaigns show the scaled multiplier with one decimal:
    /// EffectRate 50 gives "1.5". Every other type shows the raw rate, such as "50".
    /// </summary>
    string GetEffectPowerText()
    {
        string text = string.Empty;

        if (Type == Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP)
        {
            float power = GetEffectPower();
            text = string.Format("{0:0.0}", power);
        }
        else
        {
            text = EffectRate.ToString();
        }

        return text;
    }
    /// <summary>
    /// Experience and reward-quantity types become a multiplier: rate 50 gives (50 + 100) / 100 =
    /// 1.5. Gold discount types become a fraction: rate 30 gives 0.3. Any other type returns the
    /// raw rate as a float.
    /// </summary>
    public float GetEffectPower()
    {
        if (Type == Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP || Type == Constants.CAMPAIGN_GAIN_EXP_UP || Type == Constants.CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP)
        {
            return ((EffectRate + 100) / 100.0f);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT || Type == Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT || Type == Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT)
        {
            return EffectRate / 100.0f;
        }

        return EffectRate;
    }

    public Byte GetCampaignStaminaParam(Byte stamina)
    {
        if(Type != Constants.CAMPAIGN_STAMINA_COST_DISCOUNT)
        {
            return stamina;
        }

        // The ratio is the share of the cost that remains, rounded up. Stamina 10 at 3/4 gives
        // 7.5, which becomes 8, and at 1/2 it gives 5.
        float dcRate = ((float)RateNumerator / RateDenominator);
        return (Byte)UnityEngine.Mathf.CeilToInt(stamina * dcRate);
    }

    public string GetCampaignStaminaString(Byte stamina, bool isLightColor)
    {
        Byte param = GetCampaignStaminaParam(stamina);

        if(Type != Constants.CAMPAIGN_STAMINA_COST_DISCOUNT)
        {
            return param.ToString();
        }

        if(!isLightColor)
        {
            return LANRIVEX.Tables.String.Format(3932271u, param);
        }

        return LANRIVEX.Tables.String.Format(3932278u, param);
    }

    public string GetCampaignText()
    {
        string text = string.Empty;
        string effectText = string.Empty;
        // Stamina discounts skip the effect text, because their message is built from the
        // numerator and denominator instead.
        if(Type != Constants.CAMPAIGN_STAMINA_COST_DISCOUNT)
        {
            effectText = GetEffectPowerText();
        }

        // A type with no branch below, such as gold gain, yields an empty string.
        if (Type == Constants.CAMPAIGN_GEM_ENHANCEMENT_RATE_UP)
        {
            text += string.Format(G.stringsParamHolder.Param<String>(3932164u, 1), effectText);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP)
        {
            text += string.Format(G.stringsParamHolder.Param<String>(3932161u, 1), effectText);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT)
        {
            text += string.Format(G.stringsParamHolder.Param<String>(3932165u, 1), effectText);
        }
        else if (Type == Constants.CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT)
        {
            text += string.Format(G.stringsParamHolder.Param<String>(3932163u, 1), effectText);
        }
        else if (Type == Constants.CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT)
        {
            text += string.Format(G.stringsParamHolder.Param<String>(3932165u, 1), effectText);
        }
        else if (Type == Constants.CAMPAIGN_GAIN_EXP_UP)
        {
            text += LANRIVEX.Tables.String.Format(3932262u, effectText);
        }
        else if (Type == Constants.CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP)
        {
            text += LANRIVEX.Tables.String.Format(3932270u, effectText);

        }
        else if (Type == Constants.CAMPAIGN_STAMINA_COST_DISCOUNT)
        {
            text += LANRIVEX.Tables.String.Format(3932266u, RateNumerator, RateDenominator);
        }

        return text + string.Empty;
    }

    public bool IsActiveToday()
    {
        // An empty DayOfWeeks means every day. Otherwise today's DayOfWeek number, with Sunday as
        // 0, must be in the list.
        var isDayOfWeek = (DayOfWeeks.Count == 0 || DayOfWeeks.Count > 0
            && DayOfWeeks.Any(dayOfWeek => dayOfWeek == (Int32)G.gameDateTime.Now.DayOfWeek));

        // Both ends are exclusive: the campaign counts only while StartAt < now < EndAt, with now
        // taken from the game clock as Unix time.
        var isOfType = StartAt < (long)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now) && (long)DateTimeExtensions.DateTimeToUnixTime(G.gameDateTime.Now) < EndAt;

        return (isDayOfWeek && isOfType);
    }

    public bool IsTargetArea(byte areaid)
    {
        if(TargetIdsNullable == null)
        {
            return false;
        }

        // Each id is cast to byte before the comparison, so only its low 8 bits count: 257 would
        // match area 1.
        return TargetIdsNullable.Exists(id => (byte)id == areaid);
    }

    public string ToString(){
        return "{Id: "+Id+", Type: "+Type+
            ", StartAt: "+StartAt+", EndAt: "+EndAt+
            ", DayOfWeeks: "+(DayOfWeeks != null)+", "+DayOfWeeks.Count+
            ", EffectRate: "+EffectRate+", RateNumerator: "+RateNumerator+
            ", RateDenominator: "+RateDenominator+
            ", TargetIdsNullable: "+TargetIdsNullable+
            "}";
    }
}
