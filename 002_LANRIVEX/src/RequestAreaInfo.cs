/*
 * Requests the area info from the server and copies the user's profile, stamina, experience,
 * guild, arena standing, limited items and feature restrictions into the global state in G. It
 * also keeps any in-progress boss battle, in-progress arena battle and login bonus receipts from
 * the response for the caller to read. The caller's completion callback runs only after all of
 * that state has been written. Errors are forwarded with just the API object.
 */
using LANRIVEX;
using System.Collections.Generic;

public class RequestAreaInfo
{
    /// <summary>
    /// These three stay null unless the response carries a value for them.
    /// </summary>
    public LANRIVEX.Api.BattleStartBoss BattleInProgress { get; private set; }
    public LANRIVEX.Api.QueueInfo ArenaBattleInProgress { get; private set; }
    public List<LANRIVEX.Api.LoginBonusReceipt> LoginBonusReceipts { get; private set; }

    System.Action _OnComplete = null;
    System.Action<LANRIVEX.Api.ApiBase> _OnError = null;

    /// <summary>
    /// The callbacks are stored before the request is dispatched, so they are in place if the
    /// request completes.
    /// </summary>
    public RequestAreaInfo(LANRIVEX.Tables.ApiErrorConfig.eSCREENID screenId, System.Action OnCompleteCallback, System.Action<LANRIVEX.Api.ApiBase> onError = null)
    {
        var api = new LANRIVEX.Api.ApiAreaInfo();
        api.Initialize(screenId
                         , new LANRIVEX.Api.ApiCompleteCallback(ApiAreaInfoComplete)
                         , new LANRIVEX.Api.ApiErrorCallback(ApiAreaInfoError)
                         );
        _OnComplete = OnCompleteCallback;
        _OnError = onError;
        WebRequestManager.WebRequest(api);
    }

    private void ApiAreaInfoComplete(LANRIVEX.Api.ApiBase data)
    {
        var api = (LANRIVEX.Api.ApiAreaInfo)data;

        // The server values are narrowed by cast, to ushort for level and to uint for gold and
        // experience, to fit the UserInfo fields.
        G.UserInfo.username = api.ApiResponse.Value.UserInfo.Name;
        G.UserInfo.level = (ushort)api.ApiResponse.Value.UserInfo.Level;
        G.UserInfo.gold = (uint)api.ApiResponse.Value.UserInfo.Gold;
        G.UserInfo.stone = new UserInfo.StoneInfo(api.ApiResponse.Value.UserInfo.Stones);
        // The level must be stored first because this table row, keyed by level cast to byte,
        // supplies the max stamina and the next-level experience.
        var userBaseData = LANRIVEX.Tables.UserBaseData.Get((byte)G.UserInfo.level);
        G.UserInfo.maxStamina = userBaseData.max_stamina;
        G.UserInfo.stamina = (ushort)api.ApiResponse.Value.UserInfo.Stamina.Value;
        G.UserInfo.staminaLastUpdateTime = (uint)api.ApiResponse.Value.UserInfo.Stamina.UpdatedAt;
        G.UserInfo.exp = (uint)api.ApiResponse.Value.UserInfo.Exp;
        G.UserInfo.nextExp = userBaseData.user_next_level_exp;
        G.UserInfo.leaderJobCode = ((byte)api.ApiResponse.Value.UserInfo.LeaderJobCode).GetClassCode();
        G.UserInfo.ItemLimits.Item = api.ApiResponse.Value.UserInfo.ItemLimitCount;
        // 交流掲示板 - ギルド
        G.UserInfo.GuildID = api.ApiResponse.Value.UserInfo.GuildId;
        // アリーナ情報
        G.UserInfo.ArenaRate = api.ApiResponse.Value.UserInfo.ArenaRate;                     // レート値
        G.UserInfo.ArenaRank = api.ApiResponse.Value.UserInfo.ArenaRank;                     // ランク
        // The ranking is only used for top-100 display; when the server sends none, 0 is stored.
        G.UserInfo.ArenaRanking = api.ApiResponse.Value.UserInfo.ArenaRankingNullable.HasValue == true ? api.ApiResponse.Value.UserInfo.ArenaRanking : 0;  // 順位( TOP100表示用 ) /// 存在しなければ 0 を入れておく

        G.LimitedItemInventory.UpdateInventory(api.ApiResponse.Value.LimitedItems);

        // Each in-progress field is assigned only when present, so a missing one leaves the
        // property null instead of replacing an earlier value.
        if (api.ApiResponse.Value.BattleInProgress != null)
        {
            BattleInProgress = api.ApiResponse.Value.BattleInProgress;
        }

        if (api.ApiResponse.Value.ArenaInProgress != null)
        {
            ArenaBattleInProgress = api.ApiResponse.Value.ArenaInProgress;
        }

        if (api.ApiResponse.Value.LoginBonusReceipts != null)
        {
            LoginBonusReceipts = api.ApiResponse.Value.LoginBonusReceipts;
        }

        G.RestrictionFeature.Initialize(api.ApiResponse.Value.Features);

        if (_OnComplete != null)
        {
            _OnComplete.Invoke();
        }
    }

    /// <summary>
    /// The error reaction is dropped; only the API object reaches the caller.
    /// </summary>
    private void ApiAreaInfoError(LANRIVEX.Api.ApiBase api, LANRIVEX.Tables.ApiErrorConfig.eACTION reaction)
    {
        if (_OnError != null)
        {
            _OnError.Invoke(api);
        }
    }
}
