/*
 * Fetches the current stamina from the server and stores it with its update time in the user info.
 * It then notifies common tasks that user data changed. A static field allows only one request at
 * a time. Failures show a retry or return-to-title dialog unless a fatal API error is already
 * being handled.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;

/// <summary>
/// Although it is a MonoBehaviour, instances are created with new through Sync and are never
/// attached to a GameObject.
/// </summary>
public class RequestSyncStaminaCurrent : MonoBehaviour {
    private static RequestSyncStaminaCurrent updateRequest;
    
    private RequestSyncStaminaCurrent () 
    {
        var api = new LANRIVEX.Api.ApiStaminaCurrent ();
        api.Initialize (LANRIVEX.Tables.ApiErrorConfig.eSCREENID.SYNC_STAMINACURRENT
            , new LANRIVEX.Api.ApiCompleteCallback (ApiStaminaCurrentComplete)
            , new LANRIVEX.Api.ApiErrorCallback (ApiStaminaCurrentError)
        );

        WebRequestManager.WebRequest (api);
    }

    public static void Sync()
    {
        // Casting to object compares the plain reference. UnityEngine.Object's overloaded == would
        // treat an instance not attached to a GameObject as null and allow a second request.
        if ((object)updateRequest == null) {
            updateRequest = new RequestSyncStaminaCurrent();
        }
    }

    void ApiStaminaCurrentComplete (LANRIVEX.Api.ApiBase data)
    {
        var api = data as LANRIVEX.Api.ApiStaminaCurrent;

        // Both the value and its timestamp are stored, narrowed to ushort and uint.
        G.UserInfo.stamina = (ushort)api.ApiResponse.Value.Stamina.Value;
        G.UserInfo.staminaLastUpdateTime = (uint)api.ApiResponse.Value.Stamina.UpdatedAt;

        // The message is sent after the new values are stored, so listeners read the updated
        // stamina. There is no per-call completion callback.
        G.taskScheduler.SendMessage(TaskType.COMMON, MessageType.COMMON.REQEST_USERDATA_CHANGED, null);
        updateRequest = null;

    }

    void ApiStaminaCurrentError(LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
    {
        // The guard is cleared before the dialog opens, so Retry can start a new request.
        updateRequest = null;
        if (!WebRequestManager.IsEmergenceFatalApiError)
        {
            ShowErrorDialog();
        }
    }

    /// <summary>
    /// Retry closes the dialog, then calls Sync; Title closes it, then goes to the title screen.
    /// </summary>
    void ShowErrorDialog()
    {
        CommonModalWindowData modalData = new CommonModalWindowData();
        CommonModalWindowData.ButtonSetting Retry = new CommonModalWindowData.ButtonSetting(
            CommonModalWindowData.eBUTTONCAPTION.retry,
            () => {
                CommonUITask.CloseSystemDialog( () => {
                    Sync();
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
