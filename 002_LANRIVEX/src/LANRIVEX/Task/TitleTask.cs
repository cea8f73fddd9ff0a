/*
 * Runs the title screen and the login that follows it, up to handing control to a load task.
 * OnAddTask starts shared tasks and loads the string and API-error tables; OnLateUpdate then polls
 * loadData until createUI has built the title panel and wired its buttons. Tapping the title
 * requests permissions, fetches destination info (API host and asset host), and on success sends a
 * login message back to this task; HandleMessage then shows the agreement panel, logs in an
 * existing user, or registers a new one. The transfer button takes the same permission and
 * destination path, then restores an account through LinkAuth. The loadingUI handle and the
 * isWaiting flag are shared by these asynchronous callbacks and are reset on failure paths so the
 * player can try again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LANRIVEX;
using Assets.Scripts.Managers.AssetBundleFeature;
using LANRIVEX.Utils;
using String = LANRIVEX.Tables.String;

namespace LANRIVEX.Task
{
    /// <summary>
    /// ゲーム起動時の最初に通るタスク。
    /// タイトルUI表示やログインなどを管理する
    /// </summary>
    public class TitleTask : TaskBase
    {
        /// <summary>
        /// レスポンス受信
        /// </summary>
        public const ushort MessageID_LoginRequest = 10000;
        /// <summary>
        /// Posted by the transfer button and by the left button of the error-139 dialog;
        /// HandleMessage runs linkTransfer for it without the isWaiting check, because linkTransfer
        /// guards itself with the loadingUI handle.
        /// </summary>
        public const ushort MessageID_LinkTransfer = 10001;

        /// <summary>
        /// キャッシュデータ破棄
        /// </summary>
        public const ushort MessageID_DebugDeleteKey = 30000;

        /// <summary>
        /// ストアからタイトルへ戻る要求 (受け取るタスクはない)
        /// </summary>
        public enum eTASK_MESSAGE : ushort
        {
            /// <summary>
            /// HandleMessage has no case for this value; its switch matches only 10000, 10001 and
            /// 30000.
            /// </summary>
            TITLE_FINISH = 40000,
        }

        /// <summary>
        /// Outcome of GetDestinationInfo. OnPushTitle and linkTransfer show the same dialog 15 for
        /// NOT_BUNDLEVERSION, NOT_APIURL, NOT_ASSETURL and, through their default case, API_ERROR;
        /// CLIENT_VERUP opens the store dialog instead.
        /// </summary>
        private enum eDestinationResult : byte
        {
            SUCCESS,
            NOT_BUNDLEVERSION,
            NOT_APIURL,
            NOT_ASSETURL,
            API_ERROR,
            CLIENT_VERUP,
        }

        /// <summary>
        /// Background movie instance that createUI builds from Resources; OnRelease destroys it
        /// when it is non-null.
        /// </summary>
        private GameObject titleMovie = null;
        /// <summary>
        /// Menu彫シーン（旧タイトルシーン）
        /// </summary>
        private Art_GameObjectList titleMovieObject;

        /// <summary>
        /// タイトルシーンのコンポーネント
        /// </summary>
        private PnlTitleComponent pnlTitleComponent;

        /// <summary>
        /// Bare host from the destination response, with no scheme; CreateWebRoot adds the https
        /// prefix. GetDestinationInfo treats an empty value as NOT_APIURL.
        /// </summary>
        private string ApiWebRoot = string.Empty;
        /// <summary>
        /// Makes LinkSystem.Initialize run at most once per task instance, even though
        /// GetDestinationInfo runs again on each title tap or transfer.
        /// </summary>
        private bool IsInitialize = false;

        /// <summary>
        /// ローディング用ユーザーインターフェース
        /// </summary>
        private byte loadingUI = 0;

        /// <summary>
        /// Created in OnAddTask. createUI and DisplayAgreement add panels through it, and OnRelease
        /// calls cleanUp on it, so OnAddTask must run before the first OnLateUpdate.
        /// </summary>
        private UIManager uiManager = null;

        private ushort pnl_title;

        private ushort pnl_serverselect;

        /// <summary>
        /// ロード状態
        /// </summary>
        public enum eLOADSTATE : byte
        {
            eWAITING_UI,
            eLOAD_COMPLETE,
            eLOAD_ERROR,
        }
        /// <summary>
        /// Set to eWAITING_UI in initializeTitle. createUI moves it to eLOAD_COMPLETE once the UI
        /// exists, and that stops the polling in OnLateUpdate.
        /// </summary>
        private eLOADSTATE loadState = eLOADSTATE.eWAITING_UI;

        /// <summary>
        /// 多重ログイン防止フラグ
        /// </summary>
        private bool isWaiting = false;

        /// <summary>
        /// バトル開始情報を一時保管
        /// </summary>
        private Api.BattleStartBoss m_BattleStartBoss = null;
        /// <summary>
        /// Arena match returned by login as still in progress; kept here until GotoArena puts it
        /// into the LoginTask arguments, just as m_BattleStartBoss is kept for GotoBattle.
        /// </summary>
        private Api.QueueInfo BattleStartArena = null;

        /// <summary>
        /// 選択したサーバ
        /// </summary>
        string selectHost = string.Empty;

        /// <summary>
        /// Registers the task as TaskType.TitleTask, the target that every SendMessage and
        /// PostMessage call in this class uses to reach HandleMessage.
        /// </summary>
        public TitleTask() : base(TaskType.TitleTask)
        {
            // サーバー名がデフォで空になっちゃってたのでstring.Emptyで初期化するように記載しておきます
            selectHost = string.Empty;

            ApiWebRoot = string.Empty;
        }

        /// <summary>
        /// Called from OnInitialize, so each initialization lets createUI build the title UI again.
        /// </summary>
        private void initializeTitle()
        {
            loadState = eLOADSTATE.eWAITING_UI;
        }

        /// <summary>
        /// Returns true only in eLOAD_COMPLETE. In eWAITING_UI it calls createUI and still returns
        /// false for that frame, even though createUI has just set the state to complete; the next
        /// OnLateUpdate then skips loadData. eLOAD_ERROR logs and returns false on every frame it
        /// is polled.
        /// </summary>
        private bool loadData()
        {
            switch (loadState)
            {
                /// UIの作成待ち
                case eLOADSTATE.eWAITING_UI:

                    createUI();

                    break;

                /// エラー
                case eLOADSTATE.eLOAD_ERROR:
                    {
                        TriLogger.Log("load error!!!!!!!!!!!!");
                    }
                    return false;

                /// 完了
                case eLOADSTATE.eLOAD_COMPLETE:
                    {
                        return true;
                    }
            }
            return false;
        }

        // バージョンを表示し直す
        private void OnUpdateLabels()
        {
            // Reads the chosen entry from the UIPopupList under the server-select panel into
            // selectHost, then refreshes the confirmation code shown on the title panel.
            UIPopupList pListView = uiManager.getGameObject(pnl_serverselect).GetComponentInChildren<UIPopupList>(); //　スクリプトをアタッチできたので変更（アタッチしたのがUIPopupListだからというのと本来こっちの処理じゃないの...？という話）
            selectHost = pListView.value;

            updateConfirmationCode();
        }

        /// <summary>
        /// Does nothing until createUI has attached pnlTitleComponent. It is called again after the
        /// debug delete and after a transfer, so the displayed code follows the user information
        /// currently stored in the registry.
        /// </summary>
        private void updateConfirmationCode()
        {
            if (pnlTitleComponent != null)
            {
                pnlTitleComponent.SetID(Registry.GetConfirmationCode_());
            }
        }

        /// <summary>
        /// UIの作成
        /// </summary>
        private void createUI()
        {
            // The state guard stops a second call from creating another movie and another title
            // panel.
            if (loadState != eLOADSTATE.eWAITING_UI)
            {
                return;
            }

            titleMovie = UnityEngine.Object.Instantiate(Resources.Load("System/TitleBGMovie/TitleBGMovie")) as GameObject;
            titleMovieObject = titleMovie.GetComponent<Art_GameObjectList>();


            pnl_title = uiManager.addPanel("UI/Common/Component/Pnl_Title");

            // The component is added at runtime and its callbacks are wired here: title tap to
            // OnPushTitle, back to OnReceivedBackEvent, cache clear to _cacheClear, PushOld to
            // _deleteKey, contact to mail and data transfer to onTransferButtonClick.
            pnlTitleComponent = uiManager.getGameObject(pnl_title).AddComponent<PnlTitleComponent>();
            pnlTitleComponent.PushTitle = OnPushTitle;
            pnlTitleComponent.BackEvent = OnReceivedBackEvent;
            pnlTitleComponent.PushCacheClear = _cacheClear;
            pnlTitleComponent.PushOld = _deleteKey;

            updateConfirmationCode();
            pnlTitleComponent.SetVersion(VersionLabel.version);
            pnlTitleComponent.PushContact = mail;
            pnlTitleComponent.PushDataTransfer = onTransferButtonClick;

            // A LoadTask is added only when none is scheduled; when one already exists, its
            // fade-in is triggered instead of adding a second one.
            if (!G.taskScheduler.IsTask(TaskType.LoadTask))
            {
                G.taskScheduler.AddTask(new LoadTask(), 50);
            }
            else
            {
                LoadTaskManager.FadeIn();
            }

            // Both intro tweens start before the daily notice check, and the load state is marked
            // complete only after both.
            titleMovieObject.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
            pnlTitleComponent.PlayTween();

            OpenDailyWebView();

            loadState = eLOADSTATE.eLOAD_COMPLETE;
        }

        private void OpenDailyWebView()
        {
            if (G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE) == false)
            {
                // チュートリアルバトルすら終わっていないユーザーにお知らせページを見せる必要はない
                return;
            }

            // The iterator runs on G.dataloadManager's StartCoroutine, and this method returns at
            // once.
            G.dataloadManager.StartCoroutine(WaitAndOpenDailyWebView());
        }
        private IEnumerator WaitAndOpenDailyWebView()
        {
            // OpenWebViewDialog belongs to CommonUITask, so the coroutine polls once per frame
            // until that task exists, then waits one more frame before reading the stored time.
            while (G.taskScheduler.IsTask(TaskType.CommonUI) == false)
            {
                yield return null;
            }

            yield return null;

            // The last display time is stored as Unix seconds in text. The default "0" parses to
            // the epoch, which is always before the target, so a device with no saved value sees
            // the notice.
            string lastTime = TerminalStorageParamator.Load("daily_webview_time", "0");
            DateTime lastDate = DateTimeExtensions.UnixTimeToDateTime(uint.Parse(lastTime));
            DateTime now = G.gameDateTime.Now;

            // The day boundary is 05:00. Example: now is 03:30 on the 10th, so the target moves
            // back to 05:00 on the 9th, and a notice shown at 06:00 on the 9th is not shown again.
            // At 05:10 on the 10th the target is 05:00 on the 10th, so the same saved time is
            // earlier and the notice opens.
            DateTime targetDate = new DateTime(now.Year, now.Month, now.Day, 5, 0, 0);
            if (now.Hour < 5)
            {
                targetDate = targetDate.AddDays(-1.0);
            }

            if (lastDate < targetDate)
            {
                CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.TitleInformation);
                // The current time is saved, not the target, so any later check before the next
                // 05:00 finds lastDate past the target and skips the notice.
                TerminalStorageParamator.Save("daily_webview_time", DateTimeExtensions.DateTimeToUnixTime(now).ToString());
            }
        }

        /// <summary>
        /// First fills each of the six web paths that is missing, using the current webview domain
        /// plus its stored path; entries already present are left as they are. When a destination
        /// response is passed in, all six are then overwritten.
        /// </summary>
        void SetWebUrls(Api.ApiDestinationInfo api = null)
        {
            if (G.WebUrls.ContainsKey(G.eWebPath.INFORMATION) == false)
            {
                G.WebUrls.Add(G.eWebPath.INFORMATION, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.INFORMATION]);
            }
            if (G.WebUrls.ContainsKey(G.eWebPath.HELP) == false)
            {
                G.WebUrls.Add(G.eWebPath.HELP, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.HELP]);
            }
            if (G.WebUrls.ContainsKey(G.eWebPath.CONTACTFORM) == false)
            {
                G.WebUrls.Add(G.eWebPath.CONTACTFORM, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.CONTACTFORM]);
            }
            if (G.WebUrls.ContainsKey(G.eWebPath.AGREEMENT) == false)
            {
                G.WebUrls.Add(G.eWebPath.AGREEMENT, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.AGREEMENT]);
            }
            if (G.WebUrls.ContainsKey(G.eWebPath.LEGALISSUE) == false)
            {
                G.WebUrls.Add(G.eWebPath.LEGALISSUE, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.LEGALISSUE]);
            }
            if (G.WebUrls.ContainsKey(G.eWebPath.EVENT_SCHEDULE) == false)
            {
                G.WebUrls.Add(G.eWebPath.EVENT_SCHEDULE, G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.EVENT_SCHEDULE]);
            }
            if (api != null)
            {
                // Each URL is built as https, the host from the response, a slash, then
                // G.URL_INGAME_QUERY_STRING.
                G.WebUrls[G.eWebPath.INFORMATION] = "https://" + api.ApiResponse.Value.NewsUrl + "/" + G.URL_INGAME_QUERY_STRING;
                G.WebUrls[G.eWebPath.HELP] = "https://" + api.ApiResponse.Value.HelpUrl + "/" + G.URL_INGAME_QUERY_STRING;
                G.WebUrls[G.eWebPath.CONTACTFORM] = "https://" + api.ApiResponse.Value.ContactformUrl + "/" + G.URL_INGAME_QUERY_STRING;
                G.WebUrls[G.eWebPath.AGREEMENT] = "https://" + api.ApiResponse.Value.AgreementUrl + "/" + G.URL_INGAME_QUERY_STRING;
                G.WebUrls[G.eWebPath.LEGALISSUE] = "https://" + api.ApiResponse.Value.LegalissueUrl + "/" + G.URL_INGAME_QUERY_STRING;
                G.WebUrls[G.eWebPath.EVENT_SCHEDULE] = "https://" + api.ApiResponse.Value.EventUrl + "/" + G.URL_INGAME_QUERY_STRING;
                // A timeout of zero in the response leaves G.AssetBundleDownloadWaitTime at its
                // current value.
                if (api.ApiResponse.Value.AssetBundleDownloadTimeout != 0)
                {
                    G.AssetBundleDownloadWaitTime = api.ApiResponse.Value.AssetBundleDownloadTimeout;
                }
            }
        }

        /// <summary>
        /// Coroutine that reports an eDestinationResult through onComplete. It reads the bundle
        /// version, sends the destination request, polls until one of the two callbacks sets
        /// EndApi, then classifies the outcome. Every non-SUCCESS result hides the loading UI
        /// first, while SUCCESS leaves it up for the login that follows.
        /// </summary>
        private IEnumerator GetDestinationInfo(Action<eDestinationResult> onComplete)
        {
            bool IsErrorStartup = false;

            TextAsset asset = Resources.Load("System/BundleVersion") as TextAsset;
            if (asset == null)
            {
                HideLoadingUI();
                onComplete?.Invoke(eDestinationResult.NOT_BUNDLEVERSION);
                yield break;
            }

            Api.DestinationInfoRequest destinationInfo = new Api.DestinationInfoRequest();
            // Only the first line of the BundleVersion text is sent as the version; any further
            // lines are ignored.
            string[] textOfLines = asset.text.Split('\n');
            destinationInfo.Version = textOfLines[0];
            destinationInfo.Platform = "android";
            // G.frontWebRoot is set to a fixed root before this request is built, and Login later
            // replaces it with CreateWebRoot's value.
            G.frontWebRoot = "https://api.privavan.example:443";
            TriLogger.Log("request:" + destinationInfo.Version + "," + destinationInfo.Platform);

            bool EndApi = false;
            bool NeedClientVerup = false;

            Api.ApiDestinationInfo api = new Api.ApiDestinationInfo(destinationInfo);
            api.Initialize
            (
                Tables.ApiErrorConfig.eSCREENID.TITLE_BEFORE,
                (Api.ApiBase apibase) =>
                {
                    Api.ApiDestinationInfo response = apibase as Api.ApiDestinationInfo;

                    ApiWebRoot = response.ApiResponse.Value.ApiUrl;
                    G.assetBundleRoot = "https://" + response.ApiResponse.Value.AssetBundleUrl;
                    string appKey = null;
                    // appKey stays null unless the response flags ReviewServer, and it is passed
                    // to LinkSystem.Initialize only the first time.
                    if (response.ApiResponse.Value.ReviewServer)
                    {
                        appKey = "YOUR_LINK_APP_KEY";
                    }
                    if (IsInitialize == false)
                    {
                        LinkSystem.Initialize(appKey, null, null, null);
                        LinkSystem.SetDebugEnabled(false);
                        IsInitialize = true;
                    }
                    SetWebUrls(response);

                    EndApi = true;
                },
                (Api.ApiBase apibase, Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    // Error code 187 sets NeedClientVerup. Both flags are raised and EndApi is
                    // set, so the waiting loop below ends on error as well.
                    if (apibase.Response.ErrorCode == 187)
                    {
                        NeedClientVerup = true;
                    }
                    EndApi = true;
                    IsErrorStartup = true;
                }
            );
            WebRequestManager.WebRequest(api);

            // The loop ends only after one of the two callbacks given to Initialize has run.
            while (!EndApi)
            {
                yield return null;
            }

            TriLogger.Log("response:"+ApiWebRoot+","+ G.assetBundleRoot+","+ IsErrorStartup);

            // NeedClientVerup is checked before IsErrorStartup because code 187 sets both, and the
            // store dialog has to win over the generic error.
            if (NeedClientVerup)
            {
                HideLoadingUI();
                onComplete?.Invoke(eDestinationResult.CLIENT_VERUP);
                yield break;
            }
            else if (IsErrorStartup)
            {
                HideLoadingUI();
                onComplete?.Invoke(eDestinationResult.API_ERROR);
                yield break;
            }

            // An empty ApiWebRoot gives NOT_APIURL; the asset root is checked only when the API
            // root is present.
            if (ApiWebRoot == string.Empty)
            {
                HideLoadingUI();
                onComplete?.Invoke(eDestinationResult.NOT_APIURL);
            }
            else if (G.assetBundleRoot == string.Empty)
            {
                HideLoadingUI();
                onComplete?.Invoke(eDestinationResult.NOT_ASSETURL);
            }
            else
            {
                onComplete?.Invoke(eDestinationResult.SUCCESS);
            }
        }

        /// <summary>
        /// Zero is the "no loading UI" value that OnPushTitle and linkTransfer check, so resetting
        /// it here lets the title or transfer button start a new attempt.
        /// </summary>
        private void HideLoadingUI()
        {
            LoadingUITask.Hide(loadingUI);
            loadingUI = 0;
        }

        /// <summary>
        /// 検証用のパーミッションチェック
        /// </summary>
        private bool CheckNeedPermissions()
        {
			// ストレージ
			if (PermissionController.IsPermission(PermissionController.ePermissions.WRITE_EXTERNAL_STORAGE) == false)
            {
                // Checks the grant state again after RequestPermissions. On a missing permission
                // it hides the loading UI, shows dialog 20 (storage) or 21 (accounts) and returns
                // false, so the caller stops before fetching destination info.
                HideLoadingUI();
                CommonUITask.ShowOkDialog(String.ConvertString(20));
                return false;
            }

            // E-Mail
            if (PermissionController.IsPermission(PermissionController.ePermissions.GET_ACCOUNTS) == false)
            {
                HideLoadingUI();
                CommonUITask.ShowOkDialog(String.ConvertString(21));
                return false;
            }

            return true;
        }

        /// <summary>
        /// パーミッション要求
        /// </summary>
        private IEnumerator RequestPermissions(Action onEnd)
        {
            // Asks for storage and then accounts, one at a time, polling each frame until the
            // callback reports. A storage denial calls onEnd at once without asking for accounts.
            // onEnd runs on both paths, and the caller checks grants itself with
            // CheckNeedPermissions.
            bool isEnd = false;
            bool requestResult = false;

            // ストレージ
            PermissionController.RequestPermission
            (
                PermissionController.ePermissions.WRITE_EXTERNAL_STORAGE,
                (result) =>
                {
                    requestResult = result;
                    isEnd = true;
                }
            );

            while (isEnd == false)
            {
                yield return null;
            }

            if (requestResult == false)
            {
                onEnd();
                yield break;
            }

            // E-Mail
            isEnd = false;
            // Both flags are cleared before the second request so the loop below waits for the new
            // callback rather than the first result.
            requestResult = false;
            PermissionController.RequestPermission
            (
                PermissionController.ePermissions.GET_ACCOUNTS,
                (result) =>
                {
                    requestResult = result;
                    isEnd = true;
                }
            );
            
            while (isEnd == false)
            {
                yield return null;
            }

            onEnd();
        }

        /// <summary>
        /// タイトルが押された時の挙動。
        /// </summary>
        private void OnPushTitle()
        {
            // A non-zero handle means a title or transfer attempt is already in progress, so
            // repeated taps are ignored until HideLoadingUI resets it.
            if (this.loadingUI != 0)
            {
                return;
            }
            this.loadingUI = LoadingUITask.Show();

            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

            G.dataloadManager.StartCoroutine(RequestPermissions(() =>
            {
                // パーミッション要求
                if (this.CheckNeedPermissions() == false)
                {
                    return;
                }

                G.dataloadManager.StartCoroutine(GetDestinationInfo((result) =>
                {
                    switch (result)
                    {
                        case eDestinationResult.SUCCESS:

                            // Sends the login request as a message to this task, so HandleMessage
                            // applies its isWaiting check before LoginRequest runs.
                            G.taskScheduler.SendMessage(TaskType.TitleTask, MessageID_LoginRequest, null);
                            break;

                        // GetDestinationInfo has already hidden the loading UI for every result
                        // handled from here down, so these cases only show a dialog.
                        case eDestinationResult.NOT_APIURL:
                        case eDestinationResult.NOT_ASSETURL:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;

                        case eDestinationResult.NOT_BUNDLEVERSION:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;

                        case eDestinationResult.CLIENT_VERUP:
                            PopupStoreJumpDialog();
                            break;

                        default:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;
                    }
                }));
            }));
        }


        /// <summary>
        /// Opens a confirmation modal with cancel first and OK second. OK empties the Unity cache
        /// through Caching.CleanCache and then shows dialog 19; cancel only closes the modal.
        /// </summary>
        private void _cacheClear()
        {
            CommonModalWindowData data = new CommonModalWindowData();

            CommonModalWindowData.ButtonSetting yesButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, delegate
            {
                UnityEngine.Caching.CleanCache();

                CommonUITask.ShowOkDialog(String.ConvertString(19));
            });
            CommonModalWindowData.ButtonSetting noButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.cancel, delegate ()
            {
                CommonUITask.CloseModalDialog();
            });
            data.SetButton(noButton, yesButton);
            data.text = String.ConvertString(18);

            CommonUITask.OpenModalDialog(data);

        }
        /// <summary>
        /// Posts the debug delete message. HandleMessage then clears the stored user information,
        /// resets isWaiting and refreshes the confirmation code.
        /// </summary>
        private void _deleteKey()
        {
            G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
            G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_DebugDeleteKey);
        }

        /// <summary>
        /// A successful loadLoginCode means stored user information exists, so the contact form
        /// gets the existing-user query parameters; it also sets the login-code header as a side
        /// effect. Otherwise the new-user parameters are used.
        /// </summary>
        private void mail()
        {
            if (loadLoginCode() == true)
            {
                Application.OpenURL(G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.TITLE_CONTACTFORM] + OptionTopComponent.GetUserInfoQueryParams());
            }
            else
            {
                Application.OpenURL(G.webViewUrl[G.currentWebViewDomain] + G.WebViewPath[G.eWebPath.TITLE_CONTACTFORM] + OptionTopComponent.GetNewUserInfoQueryParams());
            }
        }

        /// <summary>
        /// 「データ転送」ボタンが押された時の挙動。
        /// </summary>
        private void onTransferButtonClick()
        {
            // Posted instead of called directly, so linkTransfer runs from HandleMessage.
            G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_LinkTransfer);
        }

        /// <summary>
        /// バックボタンが押されたとき。
        /// </summary>
        void OnReceivedBackEvent()
        {
            // While a login request is in flight the back key does nothing; otherwise the game
            // escape dialog opens.
            if (this.isWaiting == true)
            {
                return;
            }
            CommonUITask.ShowGameEscapeDialog();
        }

        /// <summary>
        /// ストアリンクポップアップ
        /// </summary>
        void PopupStoreJumpDialog()
        {
            // Close only closes the modal. The store button opens G.storeURL from the close
            // callback, so the store opens after the dialog has closed. The title is cleared and
            // the text is string 65540.
            CommonModalWindowData data = new CommonModalWindowData();
            CommonModalWindowData.ButtonSetting cancel = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.close,
                delegate ()
                {
                    CommonUITask.CloseModalDialog(null);
                }
            );
            CommonModalWindowData.ButtonSetting ok = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.appStore,
                delegate ()
                {
                    CommonUITask.CloseModalDialog(delegate ()
                    {
                        Application.OpenURL(G.storeURL);
                    });
                }
            );
            data.SetButton(cancel, ok);
            data.text = String.ConvertString(65540);
            data.title = string.Empty;

            CommonUITask.OpenModalDialog(data);
        }

        /// <summary>
        /// Stateテキスト
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Adds loadState to the base description.
            return base.ToString() + " loadState:" + loadState;
        }

        /// <summary>
        /// TitleTaskの追加
        /// </summary>
        public override void OnAddTask()
        {
            // Tells AssetBundlePathManager that the title is active before any other task is
            // added. Every AddTask call in this class passes 50 as its second argument.
            AssetBundlePathManager.IsTitle = true;

            // Saved volumes are applied before BGM 9 starts, so it plays at the user's level.
            this.InitializeSoundVolume();
            G.audioManager.PlayBGM(9, 1.0f);

            // 共通UIの起動
            G.taskScheduler.AddTask(new CommonUITask(), 50);

            // Background
            G.taskScheduler.AddTask(new BackgroundTask(), 50);

            G.taskScheduler.AddTask(new StageApiTask(), 50);

            // UIマネージャー
            uiManager = new UIManager();

            // The string and API-error tables are loaded here, ahead of any dialog text or API
            // request in this task.
            G.stringsParamHolder = new ParamHolder<uint>();
            G.stringsParamHolder.LoadFromCSV("strings_jp");

            G.apiErrorConfigHolder = Tables.ApiErrorConfig.LoadFromCsv();
        }

        public override void OnInitialize()
        {
            // Clears the login lock and resets the load state so OnLateUpdate rebuilds the UI.
            this.isWaiting = false;

            this.initializeTitle();
        }

        /// <summary>
        /// Destroys the movie, clears the panels and hides any loading UI still tracked by this
        /// task, then lets the base class release.
        /// </summary>
        public override void OnRelease()
        {
            if (titleMovie != null)
            {
                UnityEngine.Object.Destroy(titleMovie);
            }

            uiManager.cleanUp();

            this.HideLoadingUI();

            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            // Polls loadData each frame until the UI is built; after that this method does
            // nothing.
            if (loadState != eLOADSTATE.eLOAD_COMPLETE)
            {
                if (loadData() == false)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// BGMとSEの音量初期化
        /// </summary>
        private void InitializeSoundVolume()
        {
            // When nothing is saved, each channel starts at 0.8 linear, converted to decibels;
            // saved values under BGMVolume, SEVolume and VOICEVolume take priority.
            float initValueBGM = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.BGM, 0.8f);
            float initValueSE = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.SE, 0.8f);
            float initValueVOICE = G.audioManager.ConvertLinearValueToDecibel(eVOLUME.VOICE, 0.8f);
            G.audioManager.SetVolume(eVOLUME.BGM, TerminalStorageParamator.Load("BGMVolume", initValueBGM));
            G.audioManager.SetVolume(eVOLUME.SE, TerminalStorageParamator.Load("SEVolume", initValueSE));
            G.audioManager.SetVolume(eVOLUME.VOICE, TerminalStorageParamator.Load("VOICEVolume", initValueVOICE));
        }

        private void GotoBattle()
        {
            // Only the boss battle argument is filled, so LoginTask resumes that battle; this task
            // is passed as the source of the load.
            LoginTask.EntryArgs entryArgs = new LoginTask.EntryArgs(null, null, 0, false, m_BattleStartBoss, null);
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(entryArgs), false));
        }

        private void GotoArena()
        {
            LoginTask.EntryArgs entryArgs = new LoginTask.EntryArgs(null, null, 0, false, null, BattleStartArena);
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(entryArgs), false));
        }

        /// <summary>
        /// ログイン成功時の挙動。
        /// </summary>
        /// <param name="api"></param>
        private void LoginAfterProc(Api.ApiLogin api)
        {
            // Order of choices: an unfinished battle tutorial goes to the tutorial stage;
            // otherwise a boss battle in progress beats an arena match in progress; otherwise an
            // unread stage result beats an unread arena result, and with neither, LoginTask gets
            // empty arguments.
            this.HideLoadingUI();

            G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, false, false));

            if (G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.BATTLE) == false) // 一連のバトル処理フロー通過済みでない場合はチュートリアルボスに飛ばす
            {
                // Existing users who have not passed the battle tutorial start it with the
                // TUTORIAL_ZAKOBATTLE screen id, while new users in ApiNewLoginComplete use
                // TUTORIAL_BOSSBATTLE.
                this.RequestTutorialStageStart(Tables.ApiErrorConfig.eSCREENID.TUTORIAL_ZAKOBATTLE, Constants.TUTORIAL_MASTER_STAGE_ID);
                return;
            }
            
            // プレイ中のバトルが存在した場合はダイアログを表示する
            if (api.ApiResponse.Value.BattleInProgress != null)
            {
                m_BattleStartBoss = api.ApiResponse.Value.BattleInProgress;
                // Back in this dialog abandons the battle through ForceRetireAndLogin; OK resumes
                // it through GotoBattle.
                this.OpenBattleInProgressDialog(330685, GotoBattle, ForceRetireAndLogin);
            }
            else if(api.ApiResponse.Value.ArenaInProgress != null)
            {
                BattleStartArena = api.ApiResponse.Value.ArenaInProgress;
                // The arena dialog has only an OK button, so the player can only resume the match.
                this.OpenArenaBattleInProgressDialog(330687, GotoArena);
            }
            else
            {
                LoginTask.EntryArgs entryArgs = new LoginTask.EntryArgs(null, null, 0, false, null, null);

                // When ResponseCache is null, the default empty arguments from above are used.
                if (api.ApiResponse.Value.ResponseCache != null)
                {
                    if (api.ApiResponse.Value.ResponseCache.UnreadStageResult != null)
                    {
                        Api.UnreadStageResult stageResult = api.ApiResponse.Value.ResponseCache.UnreadStageResult;
                        Api.BattleResultResponseData battleResult = new Api.BattleResultResponseData();
                        battleResult.Reward = stageResult.Reward;
                        battleResult.MissionProgresses = stageResult.MissionProgresses;
                        battleResult.MissionRewards = stageResult.MissionRewards;
                        // The unread stage result is rebuilt into a BattleResultResponseData so
                        // LoginTask receives it in the same shape as a fresh battle result.
                        entryArgs = new LoginTask.EntryArgs(new ResultData((ushort)stageResult.MasterStageId, battleResult, stageResult.Win), null, (ushort)stageResult.MasterStageId, stageResult.Win, null, null);
                    }
                    else if (api.ApiResponse.Value.ResponseCache.UnreadArenaResult != null)
                    {
                        Api.UnreadArenaResult arenaResult = api.ApiResponse.Value.ResponseCache.UnreadArenaResult;
                        ArenaResultInfo arenaResultInfo = new ArenaResultInfo();
                        arenaResultInfo.Set(api.ApiResponse.Value.ResponseCache.UnreadArenaResult.Win);
                        entryArgs = new LoginTask.EntryArgs(null, new ArenaResultData(arenaResult, arenaResultInfo));
                    }
                }

                LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(entryArgs), false));
            }
        }

        /// <summary>
        /// ロビーへ
        /// </summary>
        private void GotoLobby()
        {
            // Same empty arguments as LoginAfterProc's default path, with no pending result or
            // battle.
            LoginTask.EntryArgs entryArgs = new LoginTask.EntryArgs(null, null, 0, false, null, null);

            LoadTaskManager.Load(new LoadTask.LoadSetting(this, new LoginTask(entryArgs), false));
        }

        /// <summary>
        /// 割り込みリトライ
        /// </summary>
        /// <param name="data"></param>
        /// <param name="selecedAction"></param>
        private void BackToTitle(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
        {
        }

        /// <summary>
        /// プレイを続けなかった場合の戦闘キャンセル
        /// </summary>
        private void ForceRetireAndLogin()
        {
            // Abandons the battle in progress and, on success, continues to the lobby; errors go
            // to BackToTitle.
            Api.ApiForceRetire api = new Api.ApiForceRetire();
            api.Initialize
            (
                Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN,
                (Api.ApiBase data) =>
                {
                    GotoLobby();
                },
                BackToTitle
            );
            WebRequestManager.WebRequest(api);
        }

        private void OpenBattleInProgressDialog(uint messageId, Action onDecide, Action onForceRetireToLogin)
        {
            // Each button runs its action first and then closes the modal.
            var windowData = new CommonBackOkWindowData
            {
                text = String.ConvertString(messageId),
                onBack = delegate ()
                {
                    onForceRetireToLogin();
                    CommonUITask.CloseModalDialog();
                },
                onOk = delegate ()
                {
                    onDecide();
                    CommonUITask.CloseModalDialog();
                }
            };

            CommonUITask.OpenModalDialog(windowData);
        }

        private void OpenArenaBattleInProgressDialog(uint messageId, Action onDecide)
        {
            // Only one OK button is set, unlike the two-button dialog above.
            var windowData = new CommonModalWindowData();
            windowData.text = String.ConvertString(messageId);
            {
                var button = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, delegate ()
                {
                    onDecide();
                    CommonUITask.CloseModalDialog();
                });
                windowData.SetButton(button);
            }
            CommonUITask.OpenModalDialog(windowData);
        }

        /// <summary>
        /// LINKログイン
        /// </summary>
        private IEnumerator SendLINKLogin(Action<LinkLogin.eLoginResult> onResult)
        {
            TriLogger.LogD("============= SendLINKLogin.");
            // Starts as ERROR, so onResult gets ERROR if LinkLogin reports nothing else.
            LinkLogin.eLoginResult linkLoginResult = LinkLogin.eLoginResult.ERROR;

            // WaitUtil.WaitFor yields until done is invoked from the LinkLogin callback, so
            // onResult runs after the login has finished.
            yield return WaitUtil.WaitFor((Action done) =>
            {
                LinkLogin.Login(Tables.ApiErrorConfig.eSCREENID.TITLE_BEFORE, (LinkLogin.eLoginResult success) =>
                {
                    linkLoginResult = success;
                    done();
                });
            });
            TriLogger.LogD("============= SendLINKLogin Finished. : " + linkLoginResult.ToString());
            onResult(linkLoginResult);
        }

        /// <summary>
        /// 既存ユーザー：ログイン完了時
        /// </summary>
        private void ApiLoginComplete(Api.ApiBase data)
        {
            TriLogger.Log("============= ApiLoginComplete");
            Api.ApiLogin api = (Api.ApiLogin)data;
            TriLogger.LogD("hashkey:" + api.ApiResponse.Value.Hashkey);
            // Headers are cleared before the login code and hash are set, so no header from an
            // earlier attempt goes with later requests.
            WebRequestManager.ClearHeaders();
            // The request hash is SHA256 of the stored password followed by the hashkey the server
            // returned.
            C.passwordHash = WebRequestManager.SHA256(C.password + api.ApiResponse.Value.Hashkey);
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", C.loginCode);
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", C.passwordHash);
            TriLogger.LogD("uuid:" + C.loginCode);
            G.UserInfo.FriendCode = api.ApiResponse.Value.FriendCode;
            G.UserInfo.ConfirmCode = api.ApiResponse.Value.ConfirmationCode;
            AppsFlyer.setCustomerUserID(api.ApiResponse.Value.ConfirmationCode);
            AppsFlyerSendTrackEvent.SendTitleEvent();

            // Constants must load before LinkLogin runs; a constant-list failure calls
            // ApiConstantListError, which unlocks the title without running this callback.
            this.RequestApiConstantList(() =>
            {
                G.dataloadManager.StartCoroutine(SendLINKLogin((LinkLogin.eLoginResult succeed) =>
                {
                    switch (succeed)
                    {
                        case LinkLogin.eLoginResult.SUCCESS:
                            RequestSyncServerTime.Sync(null);
                            this.LoginAfterProc(api);
                            break;

                        case LinkLogin.eLoginResult.DUPLICATE:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(12));
                            // Each failure branch unlocks the title; on SUCCESS isWaiting stays
                            // true while LoginAfterProc moves on.
                            isWaiting = false;
                            break;

                        case LinkLogin.eLoginResult.OLDTIME:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(13));
                            isWaiting = false;
                            break;

                        default:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(101));
                            isWaiting = false;
                            break;
                    }
                }));
            });
        }

        /// <summary>
        /// 新規ユーザー：登録完了時
        /// </summary>
        private void ApiNewLoginComplete(Api.ApiBase data)
        {
            Api.ApiLogin api = (Api.ApiLogin)data;
            // The new credentials are stored before the headers are built, and the hash uses the
            // password from this response rather than C.password.
            C.RegisterNewUserInformation(api.ApiResponse.Value.LoginCode, api.ApiResponse.Value.Password, api.ApiResponse.Value.ConfirmationCode);
            WebRequestManager.ClearHeaders();
            C.passwordHash = WebRequestManager.SHA256(api.ApiResponse.Value.Password + api.ApiResponse.Value.Hashkey);
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", api.ApiResponse.Value.LoginCode);
            WebRequestManager.SetHeaderKeyValue("X-OSG-HASH", C.passwordHash);
            TriLogger.LogD("uuid:" + api.ApiResponse.Value.LoginCode);
            G.UserInfo.FriendCode = api.ApiResponse.Value.FriendCode;
            G.UserInfo.ConfirmCode = api.ApiResponse.Value.ConfirmationCode;
            AppsFlyer.setCustomerUserID(api.ApiResponse.Value.ConfirmationCode);
            AppsFlyerSendTrackEvent.SendTitleEvent();
            // The LINK auth token is cleared for the newly registered account.
            LinkAuth.ClearLinkAuthToken();

            this.RequestApiConstantList(() =>
            {
                G.dataloadManager.StartCoroutine(SendLINKLogin((LinkLogin.eLoginResult succeed) =>
                {
                    switch (succeed)
                    {
                        case LinkLogin.eLoginResult.SUCCESS:
                            RequestSyncServerTime.Sync(null);
                            G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
                            HeaderFooterTask.SetTask(new HeaderFooterTask.HeaderFooterSetting(this, false, false));
                            // A new user goes straight to the tutorial stage, without
                            // LoginAfterProc's in-progress and unread-result checks.
                            this.RequestTutorialStageStart(Tables.ApiErrorConfig.eSCREENID.TUTORIAL_BOSSBATTLE, Constants.TUTORIAL_MASTER_STAGE_ID);
                            break;

                        // These failure branches clear isWaiting so the player can tap start again.
                        case LinkLogin.eLoginResult.DUPLICATE:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(12));
                            isWaiting = false;
                            break;

                        case LinkLogin.eLoginResult.OLDTIME:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(13));
                            isWaiting = false;
                            break;

                        default:
                            HideLoadingUI();
                            CommonUITask.ShowOkDialog(String.ConvertString(101));
                            isWaiting = false;
                            break;
                    }
                }));
            });
        }

        /// <summary>
        /// チュートリアルステージ開始要求
        /// </summary>
        private void RequestTutorialStageStart(Tables.ApiErrorConfig.eSCREENID screenId, ushort gotoStage)
        {
            // Success goes through ApiBattleStartComplete to OnComplete; failure hides the loading
            // UI and unlocks the title.
            Api.BattleStartRequest request = new Api.BattleStartRequest();
            request.MasterStageId = gotoStage;
            Api.ApiBase api = new Api.ApiBattleStart(request);
            api.Initialize
            (
                screenId,
                ApiBattleStartComplete,
                (Api.ApiBase error, Tables.ApiErrorConfig.eACTION reaction) =>
                {
                    HideLoadingUI();
                    isWaiting = false;
                }
            );
            WebRequestManager.WebRequest(api);
        }

        private void ApiBattleStartComplete(Api.ApiBase data)
        {
            // Only registered as the success callback of ApiBattleStart, so the cast matches the
            // request that was sent.
            Api.ApiBattleStart api = (Api.ApiBattleStart)data;
            OnComplete(api.ApiResponse.Value.BattleStartInfo);
        }

        /// <summary>
        /// チュートリアルボス戦へ遷移する
        /// </summary>
        private void OnComplete(Api.BattleStartInfo battleStartInfo)
        {
            this.HideLoadingUI();

            // Asset path flags switch from title to tutorial before the stage load starts.
            AssetBundlePathManager.IsTitle = false;
            AssetBundlePathManager.IsTutorial = true;

            // The stage task is kept in G.g_stageTask and also passed to the load setting with the
            // tutorial tips state.
            G.g_stageTask = new TutorialBossTask((ushort)battleStartInfo.MasterStageId, false, new StageChangeArgs((ushort)battleStartInfo.MasterStageId, (uint)battleStartInfo.RoomId));
            LoadTaskManager.Load(new LoadTask.LoadSetting(this, G.g_stageTask, (ushort)battleStartInfo.MasterStageId, true, Tables.Tips.eSTAGESTATE.TUTORIAL));
        }

        /// <summary>
        /// 定数リスト取得
        /// </summary>
        private void RequestApiConstantList(Action onGameStart)
        {
            // onGameStart runs only after the constants are applied; on error ApiConstantListError
            // hides the loading UI and clears isWaiting instead.
            Api.ApiConstantList api = new Api.ApiConstantList();
            api.Initialize
            (
                Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN,
                (Api.ApiBase data) =>
                {
                    ApiConstantListComplete(data, onGameStart);
                },
                ApiConstantListError
            );
            WebRequestManager.WebRequest(api);
        }

        private void ApiConstantListComplete(Api.ApiBase data, Action onGameStart)
        {
            Api.ApiConstantList api = data as Api.ApiConstantList;
            // Integers are set before strings, and the version header is set after both so it
            // carries the freshly loaded Constants.VERSION.
            Constants.Set(api.ApiResponse.Value.Integers);
            Constants.Set(api.ApiResponse.Value.Strings);
            WebRequestManager.SetHeaderKeyValue("X-OSG-CONSTANTS-VERSION", Constants.VERSION);
            G.CampaignModel.InitializeCampaignTable();
            onGameStart();
        }

        private void ApiConstantListError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
        {
            this.HideLoadingUI();
            isWaiting = false;
        }

        private void OnApiBattleStartError(Api.ApiBase api)
        {
            // Hides the loading UI and logs an error. Unlike the other error handlers in this
            // class, it takes only the API object.
            this.HideLoadingUI();
            TriLogger.LogE("------ error");
        }

        /// <summary>
        /// 既存ユーザー：ログイン失敗時
        /// </summary>
        private void ApiLoginError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
        {
            this.HideLoadingUI();

            // Error code 139 opens a two-button dialog. Left posts MessageID_LinkTransfer. Right
            // clears stored user information and posts MessageID_LoginRequest; with nothing
            // stored, loadLoginCode fails and Login takes the NewLogin path.
            if (data.m_errorCode == 139)
            {
                CommonTwoButtonWindowData windowData = new CommonTwoButtonWindowData();
                windowData.text = G.stringsParamHolder.Param<string>(393319, 1);
                windowData.captionLeftButton = CommonModalWindowData.eBUTTONCAPTION.normal_dataTransfer;
                windowData.captionRightButton = CommonModalWindowData.eBUTTONCAPTION.newPlay;
                windowData.onLeftButton = delegate ()
                {
                    TriLogger.LogD("========== link transfer ==========");
                    CommonUITask.CloseModalDialog();
                    G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_LinkTransfer);
                };
                windowData.onRightButton = delegate ()
                {
                    TriLogger.LogD("========== new play ==========");
                    CommonUITask.CloseModalDialog();
                    C.ClearUserInformation();
                    G.taskScheduler.PostMessage(TaskType.TitleTask, MessageID_LoginRequest);
                };
                CommonUITask.OpenModalDialog(windowData);
                // isWaiting is cleared in both branches, so the login request that the right
                // button posts is not blocked by HandleMessage.
                isWaiting = false;
            }
            else
            {
                isWaiting = false;
            }
        }

        /// <summary>
        /// 新規ユーザー：登録失敗時
        /// </summary>
        private void ApiNewLoginError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION reaction)
        {
            // Unlocks the title so the player can try registering again.
            this.HideLoadingUI();
            isWaiting = false;
        }


        /// <summary>
        /// URL生成
        /// </summary>
        private string CreateWebRoot()
        {
            // Adds the https scheme to the bare host from GetDestinationInfo; an empty ApiWebRoot
            // gives the scheme alone.
            return "https://" + ApiWebRoot;
        }

        /// <summary>
        /// 「はい」を押した時
        /// </summary>
        private void OnClickYes(ushort id, Art_GameObjectList obj)
        {
            // The sound plays before the guard, so it is heard even when id or obj is invalid.
            SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_OK, eSOUNDPRIORITY.SYSTEM_SE);

            // エラー処理
            if (id == 0 || obj == null)
            {
                return ;
            }

            // The panel is removed, the agreement recorded and the login started only after the
            // closing tween finishes.
            obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(() => 
            {
                uiManager.remove(id);

                // 利用規約アグリーフラグ
                TitleFlagController.SetVisited(eTITLEFLAG.AGREEMENT);

                // The loading UI is shown again here because DisplayAgreement hid it before
                // opening the panel.
                this.loadingUI = LoadingUITask.Show();
                Login();
            });
        }

        /// <summary>
        /// 「いいえ」を押した時
        /// </summary>
        private void OnClickNo(ushort id, Art_GameObjectList obj)
        {
            // The agreement flag is not set, so the next start tap shows this panel again.
            SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_CANCEL, eSOUNDPRIORITY.SYSTEM_SE);

            // エラー処理
            if (id == 0 || obj == null)
            {
                return;
            }

            // The panel is removed after its closing tween finishes.
            obj.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play(() =>
            {
                uiManager.remove(id);
            });
        }

        /// <summary>
        /// 「利用規約」を押した時
        /// </summary>
        private void OnClickAgreement()
        {
            SoundTriggerComponent.PlaySound(SoundTriggerComponent.eSoundType.SE_OK, eSOUNDPRIORITY.SYSTEM_SE);

            this.ShowAgreementWebView();
        }

        /// <summary>
        /// 利用規約を表示する。
        /// </summary>
        private void DisplayAgreement()
        {
            // The loading UI still shown from OnPushTitle is hidden before the agreement panel
            // opens.
            this.HideLoadingUI();

            // addPanel returns 0 when the prefab fails to load, and the method stops there.
            ushort id = uiManager.addPanel("UI/Common/Component/pre_Pnl_Agreement_Modal");

            // エラー処理

            if (id == 0)
            {
                Debug.Log("pre_Pnl_Agreement_Modal prefab none");
                return;
            }

            Art_GameObjectList obj = uiManager.getTransform(id).GetComponent<Art_GameObjectList>();

            if (obj == null)
            {
                Debug.Log("pre_Pnl_Agreement_Modal GameObjectList none");
                return;
            }

            // ローカライズ
            var baseItem = obj.FindByName("list0").GetComponent<Art_GameObjectList>();
            baseItem.FindByName("localize0").GetComponent<UILabel>().text = String.ConvertString(327781);
            baseItem.FindByName("localize1").GetComponent<UILabel>().text = String.ConvertString(393317);

            // クリック
            UIButton okButton = baseItem.FindByName("button0").GetComponent<UIButton>();
            UIButton cancelButton = baseItem.FindByName("button1").GetComponent<UIButton>();
            UIButton agreementButton = baseItem.FindByName("button2").GetComponent<UIButton>();

            // Take(1) makes OK fire at most once per panel, and AddTo(obj) ties the subscription
            // to the panel object. Cancel and the agreement link use plain EventDelegate.Add and
            // can fire on each click.
            Observable.FromEvent<EventDelegate.Callback>(
                h => new EventDelegate.Callback(h),
                h => EventDelegate.Add(okButton.onClick, h),
                h => EventDelegate.Remove(okButton.onClick, h))
                .Take(1)
                .Subscribe(_ =>
                {
                    this.OnClickYes(id, obj);
                }).AddTo(obj);

            EventDelegate.Add(cancelButton.onClick, () => this.OnClickNo(id, obj));
            EventDelegate.Add(agreementButton.onClick, this.OnClickAgreement);

            // The collision object is turned on before the opening tween plays.
            obj.FindByName("collision").SetActive(true);
            obj.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
        }

        void ShowAgreementWebView()
        {
            CommonUITask.OpenWebViewDialog(eWEBVIEW_MODE.ServiceAgreement);
        }

        /// <summary>
        /// 既存ユーザー：ログイン情報をファイルから読み込む
        /// </summary>
        /// <returns>成功/失敗</returns>
        private bool loadLoginCode()
        {
            // Returns false when no user information is stored; on success it also sets the
            // login-code header, which is why mail calling it has the same effect.
            if (C.LoadUserInformation() == false)
            {
                return false;
            }

            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", C.loginCode);
            return true;
        }

        /// <summary>
        /// 「ゲームスタート」ボタンを押した時の挙動
        /// </summary>
        void LoginRequest()
        {
            // The agreement panel is shown only until the flag is set; after that, start taps go
            // straight to Login.
            if (TitleFlagController.IsVisited(eTITLEFLAG.AGREEMENT) == false)
            {
                DisplayAgreement();
            }
            else
            {
                Login();
            }
        }

        void Login()
        {
            // The front root switches from the fixed destination root to the host returned by
            // GetDestinationInfo before any login request is sent.
            G.frontWebRoot = CreateWebRoot();
            TriLogger.LogD("url:" + G.frontWebRoot);
            Api.ApiLogin api = new Api.ApiLogin();
            // Stored credentials decide the path: none goes to NewLogin, otherwise ApiLogin with
            // the existing-user handlers.
            if (loadLoginCode() == false)
            {
                NewLogin();
            }
            else
            {
                api.Initialize
                (
                    Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN,
                    this.ApiLoginComplete,
                    ApiLoginError
                );
                WebRequestManager.WebRequest(api);
            }
            // Set after the request is sent on both paths; further login messages are ignored
            // until a failure handler clears the flag.
            this.isWaiting = true;
        }

        /// <summary>
        /// 新規ユーザー登録
        /// </summary>
        void NewLogin()
        {
            // Uses the same ApiLogin type as Login but with the new-user handlers, and runs
            // without loadLoginCode having set the login-code header.
            Api.ApiLogin api = new Api.ApiLogin();
            api.Initialize
            (
                Tables.ApiErrorConfig.eSCREENID.TITLE_LOGIN,
                ApiNewLoginComplete,
                ApiNewLoginError
            );
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// 外部イベント受信
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override object HandleMessage(Message message)
        {
            // Every message is answered with null, handled or not.
            switch (message.ID)
            {
                /// 「データ転送」ボタンを押す前の「ゲームスタート」ボタン
                case MessageID_LoginRequest:
                    {
                        // Drops a repeat start while a login is already in flight.
                        if (isWaiting == true)
                        {
                            return null;
                        }
                        LoginRequest();
                    }
                    break;

                /// 「データ転送」ボタンを押してリンクからのデータを受け取ったとき。
                case MessageID_LinkTransfer:
                    {
                        this.linkTransfer();
                    }
                    break;
                case MessageID_DebugDeleteKey:
                    {
                        // Clearing isWaiting together with the user information lets the next
                        // start register a new user.
                        G.ShowSystemMessage("Cache Data Delete");
                        isWaiting = false;
                        C.ClearUserInformation();
                        this.updateConfirmationCode();
                    }
                    break;
            }
            return null;
        }
        
        private void linkTransfer()
        {
            // Shares the loading-handle guard, permission check and destination lookup with
            // OnPushTitle; only the SUCCESS branch differs.
            if (this.loadingUI != 0)
            {
                return;
            }
            this.loadingUI = LoadingUITask.Show();

            G.dataloadManager.StartCoroutine(RequestPermissions(() =>
            {
                // パーミッション要求
                if (this.CheckNeedPermissions() == false)
                {
                    return;
                }

                G.dataloadManager.StartCoroutine(GetDestinationInfo((result) =>
                {
                    switch (result)
                    {
                        case eDestinationResult.SUCCESS:

                            // Requests a LINK auth token first; any result other than SUCCESS
                            // hides the loading UI and shows dialog 14.
                            LinkAuth.RequestLinkAuthToken(delegate (LinkErrorHandle.ResultCode lat_resultCode, string linkAuthTokenOrErrorDetails)
                            {
                                if (lat_resultCode == LinkErrorHandle.ResultCode.SUCCESS)
                                {
                                    TriLogger.LogD("Link transfer");

                                    LinkAuth.RestoreLinkAuthToken((resultCode, linkAuthToken) =>
                                    {
                                        // The restore result is handled inside
                                        // GameMainObject.PostAction. CANCELED only hides the
                                        // loading UI, SUCCESS continues to device registration,
                                        // and any other code shows dialog 14.
                                        GameMainObject.GetInstance().PostAction(() =>
                                        {
                                            TriLogger.LogD("LINK Restore.");

                                            if (resultCode == LinkErrorHandle.ResultCode.CANCELED)
                                            {
                                                HideLoadingUI();
                                            }
                                            else if (resultCode == LinkErrorHandle.ResultCode.SUCCESS)
                                            {
                                                // The front root is set before the constant-list
                                                // request, in the same order that Login uses.
                                                G.frontWebRoot = this.CreateWebRoot();

                                                this.RequestApiConstantList(() =>
                                                { 
                                                    // APIを呼ぶ
                                                    Api.UserRegisterDeviceRequest requestData = new Api.UserRegisterDeviceRequest();
                                                    requestData.LinkAuthToken = linkAuthToken;
                                                    // The request sends the restored LINK token together
                                                    // with this device's id.
                                                    requestData.DeviceId = WebRequester.GetDeviceId();

                                                    Api.ApiUserRegisterDevice api = new Api.ApiUserRegisterDevice(requestData);

                                                    // Device registration reports errors under the
                                                    // UNSUPPORTED screen id, and its error handler only
                                                    // hides the loading UI.
                                                    api.Initialize
                                                    (
                                                        Tables.ApiErrorConfig.eSCREENID.UNSUPPORTED,
                                                        this.onApiUserLoginReferencesComplete,
                                                        (Api.ApiBase error, Tables.ApiErrorConfig.eACTION reaction) =>
                                                        {
                                                            HideLoadingUI();
                                                        }
                                                    );
                                                    WebRequestManager.WebRequest(api);
                                                });
                                            }
                                            else
                                            {
                                                HideLoadingUI();
                                                CommonUITask.ShowOkDialog(String.ConvertString(14));
                                            }
                                        });
                                    });
                                }
                                else
                                {
                                    HideLoadingUI();
                                    CommonUITask.ShowOkDialog(String.ConvertString(14));
                                }
                            });
                            break;

                        case eDestinationResult.NOT_APIURL:
                        case eDestinationResult.NOT_ASSETURL:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;

                        case eDestinationResult.NOT_BUNDLEVERSION:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;

                        case eDestinationResult.CLIENT_VERUP:
                            PopupStoreJumpDialog();
                            break;

                        default:
                            CommonUITask.ShowOkDialog(String.ConvertString(15));
                            break;
                    }
                }));
            }));
        }

        private void onApiUserLoginReferencesComplete(Api.ApiBase data)
        {
            Api.ApiUserRegisterDevice api = (Api.ApiUserRegisterDevice)data;
            TriLogger.LogD("-------------------- fetched oshogatsu user information by link_auth_token --------------" +
                "\nloginCode = " + api.ApiResponse.Value.LoginCode +
                "\nconfirmation_code = " + api.ApiResponse.Value.ConfirmationCode);
            // The transferred account's credentials replace the stored ones, and the confirmation
            // code shown later is read from them.
            C.RegisterNewUserInformation(api.ApiResponse.Value.LoginCode, api.ApiResponse.Value.Password, api.ApiResponse.Value.ConfirmationCode);

            // ヘッダーにログインコードを再設定
            WebRequestManager.ClearHeaders();
            // Only the login-code header is set here; the hash header is added on the next
            // ApiLoginComplete.
            WebRequestManager.SetHeaderKeyValue("X-OSG-LOGIN-CODE", api.ApiResponse.Value.LoginCode);

            // 完了画面を出す
            CommonUITask.ShowOkDialog(String.ConvertString(65539));

            // ヘルプを依存固めして、ストーリー選択画面を表示する
            foreach (G.eTUTORIALFLAG flag in Enum.GetValues(typeof(G.eTUTORIALFLAG)))
            {
                // Marks every tutorial flag as visited, so LoginAfterProc's tutorial check passes
                // for the transferred account.
                G.TutorialFlagControl.SetVisited(flag);
            }
            QuestTask.SetMainScenarioViewMode(QuestAreaSelectMainScenarioComponent.eViewMode.List);

            // No login starts here: the title screen stays up with the new confirmation code and
            // the loading UI hidden, ready for the next tap.
            this.updateConfirmationCode();
            this.HideLoadingUI();
        }
    }
}
