/*
 * Builds a hidden ranking panel and, on Open, fetches the total power ranking before filling the
 * panel and playing its open animation. A loading indicator covers both the request and the open
 * tween. Selecting a user fetches that user's profile and pops it up through the same UIManager.
 * CreateUI must run before Open, Close or OnRelease, because each of them uses the objects it
 * creates.
 */
using System;
using System.Collections;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class TotalPowerRankingController
{
    private UIManager uiManager = null;
    private TotalPowerRankingComponent list = null;

    public TotalPowerRankingController()
    {
    }

    public void CreateUI()
    {
        uiManager = new UIManager();

        var handle = uiManager.addPanel(TotalPowerRankingComponent.PrefabPath);
        list = uiManager.getTransform(handle).gameObject.AddComponent<TotalPowerRankingComponent>();
        list.OnClose = OnClose;
        list.OnSelectUser = OnSelectUser;

        // The panel stays inactive until Open makes it visible.
        list.gameObject.SetActive(false);
    }

    public void OnRelease()
    {
        uiManager.cleanUp();
    }


    public void Open()
    {
        list.gameObject.SetActive(true);
        // The coroutine runs on the panel component, so the panel is activated first; otherwise
        // the coroutine could not start.
        list.StartCoroutine(OpenProgress());
    }

    private IEnumerator OpenProgress()
    {
        var flag = LANRIVEX.Task.LoadingUITask.Show();

        bool isWaitResponse = true;
        LANRIVEX.Api.RankingUserTotalPowerResponseData rankingData = null;

        RequestTotalRanking(
            (response) => {
                rankingData = response; isWaitResponse = false; },
            () => {
                rankingData = null; isWaitResponse = false; }
        );

        // Polls once per frame until either the success or the error callback clears the flag.
        while (isWaitResponse)
        {
            yield return null;
        }

        // When the request fails, it only hides the loading indicator and leaves the panel active
        // without calling Setup.
        if (rankingData == null)
        {
            LANRIVEX.Task.LoadingUITask.Hide(flag);
            list.gameObject.SetActive(true);
            yield break;
        }

        list.Setup(rankingData.Own, rankingData.TopRankers);
        list.Open(() =>
        {
            // The loading indicator is hidden only after the open tween finishes.
            LANRIVEX.Task.LoadingUITask.Hide(flag);
        });
    }

    private void RequestTotalRanking(Action<LANRIVEX.Api.RankingUserTotalPowerResponseData> onComplete, Action onError)
    {
        LANRIVEX.Api.RankingUserTotalPowerRequest requestData = new LANRIVEX.Api.RankingUserTotalPowerRequest();
        // The number of top rankers requested comes from the config table.
        requestData.TopLimit = (int)G.configParamHolder.Param<uint>(24577u, 1);

        LANRIVEX.Api.ApiRankingUserTotalPower api = new LANRIVEX.Api.ApiRankingUserTotalPower(requestData);
        api.Initialize(ApiErrorConfig.eSCREENID.LOBBY_TOTALPOWERRANKING,
                        (data) => { ApiRankingUserTotalPowerComplete(data, onComplete); },
                        (data, reaction) => { onError(); });
        WebRequestManager.WebRequest(api);
    }

    private void ApiRankingUserTotalPowerComplete(LANRIVEX.Api.ApiBase data, Action<LANRIVEX.Api.RankingUserTotalPowerResponseData> onComplete)
    {
        var api = data as LANRIVEX.Api.ApiRankingUserTotalPower;
        onComplete(api.ApiResponse.Value);
    }

    public void Close()
    { 
        // Only a panel active in the hierarchy is tweened closed, and it is deactivated once the
        // tween ends.
        if( list.gameObject.activeInHierarchy )
        {
            list.Close(() =>
            {
                list.gameObject.SetActive(false);
            });
        }
    }

    private void OnClose()
    {
        Close();
    }
    private void OnSelectUser(string friendCode)
    {
        RequestUserProfile(friendCode, OpenOtherProfile);
    }

    /// <summary>
    /// The loading indicator is hidden on both success and error, but only success opens the
    /// profile popup.
    /// </summary>
    private void RequestUserProfile(string friendCode, Action<UserProfile> onComplete)
    {
        var loadingFlag = LANRIVEX.Task.LoadingUITask.Show();

        LANRIVEX.Api.UserProfileRequest requestData = new LANRIVEX.Api.UserProfileRequest();
        requestData.FriendCode = friendCode;

        LANRIVEX.Api.ApiUserProfile api = new LANRIVEX.Api.ApiUserProfile(requestData);
        api.Initialize(ApiErrorConfig.eSCREENID.LOBBY_OTHERPROFILE,
            (apibase) =>
            {
                LANRIVEX.Task.LoadingUITask.Hide(loadingFlag);
                onComplete(new UserProfile(apibase as LANRIVEX.Api.ApiUserProfile));
            }, (data, reaction) => { LANRIVEX.Task.LoadingUITask.Hide(loadingFlag); });
        WebRequestManager.WebRequest(api);
    }

    private void OpenOtherProfile(UserProfile profile)
    {
        OtherCharacterProfileComponent.PopupProfile(uiManager, profile);
    }
}
