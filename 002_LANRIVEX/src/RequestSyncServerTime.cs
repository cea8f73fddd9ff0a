/*
 * Fetches the server's Unix time and applies it to the game clock. A static field allows only one
 * request in flight at a time. On failure, unless a fatal API error is already being handled, a
 * dialog offers a retry or a return to the title.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;

public class RequestSyncServerTime
{
    /// <summary>
    /// This is non-null while a request is pending. Sync calls made meanwhile are ignored,
    /// including their callbacks.
    /// </summary>
    private static RequestSyncServerTime updateRequest;

    private System.Action OnComplete;

    private RequestSyncServerTime(System.Action complete)
    {
        OnComplete = complete;
        var api = new LANRIVEX.Api.ApiUnixTime ();
        api.Initialize (LANRIVEX.Tables.ApiErrorConfig.eSCREENID.SYNC_SERVERTIME
            , new LANRIVEX.Api.ApiCompleteCallback (ApiUnixTimeComplete)
            , new LANRIVEX.Api.ApiErrorCallback (ApiUnixTimeError)
        );

        WebRequestManager.WebRequest (api);
    }

    /// <summary>
    /// The constructor is private, so this is the only way to start a request.
    /// </summary>
    public static void Sync(System.Action complete = null)
    {
        if (updateRequest == null) {
            updateRequest = new RequestSyncServerTime(complete);
        }
    }

    void ApiUnixTimeComplete (LANRIVEX.Api.ApiBase data)
    {
        var api = data as LANRIVEX.Api.ApiUnixTime;
        
        G.gameDateTime.ReflectServerTime(api.ApiResponse.Value.UnixTime);

        // The guard is cleared before the callback runs, so the callback can start a new Sync.
        updateRequest = null;
        
        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    void ApiUnixTimeError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
    {
        // The guard is cleared first, so the retry button can start a fresh request.
        updateRequest = null;
        if (!WebRequestManager.IsEmergenceFatalApiError)
        {
            ShowErrorDialog();
        }
    }

    /// <summary>
    /// The dialog has two buttons. Each closes the dialog before acting: Retry calls Sync again
    /// with the same callback, and Title goes to the title screen.
    /// </summary>
    void ShowErrorDialog()
    {
        CommonModalWindowData modalData = new CommonModalWindowData();
        CommonModalWindowData.ButtonSetting Retry = new CommonModalWindowData.ButtonSetting(
            CommonModalWindowData.eBUTTONCAPTION.retry,
            () => {
                CommonUITask.CloseSystemDialog( () => {
                    Sync(OnComplete);
                });
            }
        );
        CommonModalWindowData.ButtonSetting ToTitle = new CommonModalWindowData.ButtonSetting(
            CommonModalWindowData.eBUTTONCAPTION.title,
            () =>
            {
                CommonUITask.CloseSystemDialog( () =>
                {
                    LoadTaskManager.GotoTitle();
                });
            }
        );
        
        modalData.SetButton( Retry, ToTitle );
        modalData.text = LANRIVEX.Tables.String.ConvertString(10);

        LANRIVEX.Task.CommonUITask.OpenSystemDialog(modalData);
    }

}
