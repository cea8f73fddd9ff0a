/*
 * Holds one gacha discount read through the Belterio serializer. Each property maps to the
 * snake_case key named in its SerializeInfo attribute.
 */
using System;
using Belterio.Serialization;

/// <summary>
/// ガチャの割引: 割引後の消費数と、割引を受けられる回数の制限(Constants.STORE_LIMIT_TYPE_*)。
/// </summary>
[Serializable()]
public class GachaDiscountLogic
{
    [SerializeInfo("consumption_amount", false)]
    public int ConsumptionAmount { get; set; }

    [SerializeInfo("limit_type", false)]
    public int LimitType { get; set; }

    [SerializeInfo("limit_count", false)]
    public int LimitCount { get; set; }
}
