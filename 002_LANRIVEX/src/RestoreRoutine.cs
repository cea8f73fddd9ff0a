/*
 * Restores past purchases and tells the player the result. Run starts a coroutine that shows the
 * loading UI, then checks that purchasing is available, restores products through the purchase
 * layer and refreshes the stone balance from the server. Any failure stops the chain early. In
 * every case the stored result message is shown as a system message before the loading UI is
 * hidden. A static flag makes a run that starts while another is active end at once, with no
 * message.
 */
using LANRIVEX;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;
using LANRIVEX.Task;
using LANRIVEX.Tables;

public class RestoreRoutine
{
    /// <summary>
    /// Shared by all instances, so only one restore runs at a time.
    /// </summary>
    private static bool IsLoading { get; set; }

    private bool m_stopRestoring;
    /// <summary>
    /// Default result text, kept when the availability check stops the chain before the restore
    /// step sets a message.
    /// </summary>
    private string m_resultMessage = LANRIVEX.Tables.String.ConvertString(393823);

    public Coroutine Run()
    {
        return G.dataloadManager.StartCoroutine(_routine());
    }

    public void StopRestoring()
    {
        m_stopRestoring = true;
    }

	IEnumerator _routine()
    {
        // A concurrent run leaves without touching the loading UI or the flag that the active run
        // owns.
        if (IsLoading)
        {
            yield break;
        }
        IsLoading = true;
        // The returned flag goes back to Hide, so this run closes the loading UI it opened.
        byte loadingUIFlag = LoadingUITask.Show();

        TriLogger.LogD("[Restore] ---- Routine start ----");

        yield return G.dataloadManager.StartCoroutine(Routine());

        TriLogger.LogD("[Restore] ---- Routine end ----");

        // The message shows even after a stop, and an exception here is logged so the loading UI
        // is still hidden and the flag cleared.
        try
        {
            FinalyRoutine();
        }
        catch (Exception ex)
        {
            TriLogger.LogE(ex);
        }

        LoadingUITask.Hide(loadingUIFlag);
        IsLoading = false;
    }

    IEnumerator Routine()
    {
        yield return G.dataloadManager.StartCoroutine(checkSettingAvailable());
        if( m_stopRestoring ) { yield break; }

        yield return G.dataloadManager.StartCoroutine(restoreProducts());
        if (m_stopRestoring) { yield break; }

        yield return G.dataloadManager.StartCoroutine(updateStone());
        if (m_stopRestoring) { yield break; }
    }

	void FinalyRoutine()
	{
        TriLogger.LogD("[Restore] Completed: " + m_resultMessage);

        G.ShowSystemMessage(m_resultMessage);
	}

    IEnumerator checkSettingAvailable()
    {
        TriLogger.LogD("[Restore] checkSettingAvailable ...");

        // Starts as an error, so anything other than an explicit AVAILABLE stops the restore.
        LinkErrorHandle.ResultCode settingResult = LinkErrorHandle.ResultCode.ERROR_UNKNOWN;
        // The coroutine resumes once the callback has stored the result and called done.
        yield return WaitUtil.WaitFor((done) =>
        {
            LinkPurchase.CheckSettingAvailable((_result) =>
            {
                settingResult = _result;
                done();
            });
        });

        TriLogger.LogD("[Restore] checkSettingAvailable result: " + settingResult);

        if (settingResult != LinkErrorHandle.ResultCode.AVAILABLE)
        {
            TriLogger.LogD("[Restore] Stop; because of checkSettingAvailable");
            StopRestoring();
        }
    }

    IEnumerator restoreProducts()
    {
        TriLogger.LogD("[Restore] restoreProducts... ");

        string message = string.Empty;
        // This start value decides the outcome only if the callback never assigns code; normally
        // the callback replaces it before it is read.
        LinkErrorHandle.ResultCode result = LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE;
        List<string> restoreSucceed = new List<string>();
        List<string> restoreFailed = new List<string>();

        yield return WaitUtil.WaitFor((done) =>
        {
            // Shows the platform activity indicator while the restore runs; the callback stops it.
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
            Handheld.StartActivityIndicator();

            LinkPurchase.RestoreProducts((code, detail, restoreSucceededPurchases, restoreFailedPurchase) =>
            {
                Handheld.StopActivityIndicator();

                TriLogger.LogD("---: end restore:" + code);
                result = code;

                // Failed purchase ids are logged but do not change the outcome; only the count of
                // restored ids reaches the player.
                if (result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
                {
                    if (restoreSucceededPurchases != null
                       && restoreSucceededPurchases.Length > 0)
                    {
                        message += "SUCCEEDED\n";
                        message += "restoreSucceededPurchases\n";
                        for (int i = 0; i < restoreSucceededPurchases.Length; i++)
                        {
                            message += restoreSucceededPurchases[i] + "\n";
                            restoreSucceed.Add(restoreSucceededPurchases[i]);
                        }
                    }

                    if (restoreFailedPurchase != null
                        && restoreFailedPurchase.Length > 0)
                    {
                        message += "restoreFailedPurchase\n";
                        for (int i = 0; i < restoreFailedPurchase.Length; i++)
                        {
                            message += restoreFailedPurchase[i] + "\n";
                            restoreFailed.Add(restoreFailedPurchase[i]);
                        }

                        TriLogger.LogError(message);
                    }
                }
                else
                {
                    message = "FAILED. Error = " + result;
                    TriLogger.LogError(message);
                }
                // The text built above goes to the purchase layer's log, not to the player.
                LinkSystem.Log(message);

                done();
            });
        });

        // Maps the outcome to player text: RESTORE_FINISHED formats table string 393818 with the
        // restored count, so two restored ids give it 2. The no-need and error cases stop the
        // chain, so the stone refresh runs only after a finished restore.
        if( result == LinkErrorHandle.ResultCode.RESTORE_FINISHED)
        {
            m_resultMessage = LANRIVEX.Tables.String.Format(393818, restoreSucceed.Count.ToString());
        }
        else if (result == LinkErrorHandle.ResultCode.ERROR_NO_NEED_TO_RESTORE)
        {
            m_resultMessage = LANRIVEX.Tables.String.ConvertString(393821);
            TriLogger.LogD("[Restore] Stop; because of restoreProducts no need");
            StopRestoring();
        }
        else
        {
            m_resultMessage = LANRIVEX.Tables.String.ConvertString(393823);
            TriLogger.LogD("[Restore] Stop; because of restoreProducts error");
            StopRestoring();
        }
    }

    IEnumerator updateStone() {
        TriLogger.LogD("[Restore] updateStone ...");

        var request = new RefreshRequest();
        request.Category = RefreshCategory.RefreshCategoryName.Stone;
        var apiRefresh = new ApiRefresh(request);
		apiRefresh.Initialize(ApiErrorConfig.eSCREENID.STONE_SHOP);
        yield return apiRefresh.RequestSync();

		// Replaces the stored stone info as a whole with a new one built from the stones in the
		// refresh response.
		G.UserInfo.rpStone.Value = new UserInfo.StoneInfo( apiRefresh.ApiResponse.Value.Stones);

		TriLogger.LogD("[Restore] updateStone result: " + G.UserInfo.rpStone.Value.ToString());
    }
}
