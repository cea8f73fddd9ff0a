/*
 * Drives the startup asset-bundle download screen. It builds a loading panel, a scenario progress
 * banner, a background animation, and a tips area that advances when the panel is clicked. The
 * download starts only when MessageID_StartDownload arrives. DownloadProgress then unloads common
 * data, fetches the startup bundle list, downloads each needed bundle, reloads common data, and
 * loads character bundles and stacked-item data, retrying failed fetches behind a reconnect
 * dialog. Progress is shared through ProgressMax and degreeOfProgress, which OnLateUpdate copies
 * to both bars. The owner is told of setup and completion through the two Setting callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Managers.AssetBundleFeature;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

namespace LANRIVEX.Task
{
    /// <summary>
    /// スタートアップアセットバンドル関連タスク
    /// </summary>
    public class StartupBundleTask : TaskBase
    {
        /// <summary>
        /// Both callbacks are invoked without null checks, so both must be non-null.
        /// </summary>
        public class Setting
        {
            public System.Action OnTaskInitialized;
            public System.Action OnDownloadComplete;

            public Setting(System.Action onTaskInitialized, System.Action onDownloadComplete)
            {
                OnTaskInitialized = onTaskInitialized;
                OnDownloadComplete = onDownloadComplete;
            }
        }

        public const ushort MessageID_StartDownload = 10000;

        public const ushort MessageID_ShowTips = 10010;
        public const ushort MessageID_HideTips = 10011;
        public const ushort MessageID_ShowScenarioUpperBanner = 10100;

        private GameObject backgroundAnimationPrefab
        {
            // Loads the prefab from Resources on every access; MakeBackground reads it once per
            // call.
            get { return Resources.Load("System/LoadingMovie/LoadingMovie") as GameObject; }
        }
        private UIManager uiManager;
        private StartupBundleComponent startupBundleComponent;

        private DownloadProgressBarComponent scenarioUpperBarComponent;
        private LoadTask.TipsControl tipsControl;
        private List<string> startupBundles;
        private BoxCollider tipsSwitchCollider;

        /// <summary>アセットバンドルダウンロード進行度</summary>
        private int degreeOfProgress = 0;
        /// <summary>
        /// Seconds the scenario banner stays visible after all downloads end, counted down in
        /// ObserveHideScenarioUpperBar.
        /// </summary>
        private float scenarioBannerHideWaitTime = 1;
        /// <summary>世界座標の基準</summary>
        private GameObject worldRoot;
        private Setting setting;

        public StartupBundleTask(Setting setting) : base(TaskType.StartupBundleTask)
        {
            this.setting = setting;

            // BGM is skipped during the tutorial, but IsTitle is cleared in both cases.
            if (!AssetBundlePathManager.IsTutorial)
            {
                G.audioManager.PlayBGM(6);
            }
            AssetBundlePathManager.IsTitle = false;
        }

        public override void OnAddTask()
        {
            TriLogger.Log("======= LoadTask OnAddTask");
            uiManager = new UIManager();
            ushort startupBanner = uiManager.addPanel("UI/Chat/Component/pre_Pnl_bulkLoading");
            // Besides showing progress, StartupBundleComponent is the MonoBehaviour that hosts
            // every coroutine this task starts.
            startupBundleComponent = uiManager.getTransform(startupBanner).gameObject.AddComponent<StartupBundleComponent>();
            startupBundleComponent.Initialize();

            tipsControl = new LoadTask.TipsControl(startupBundleComponent.UpdateTips);

            ushort scenarioUpperBanner = uiManager.addPanel("UI/Common/Component/Pre_Pnl_scenarioLoading");
            scenarioUpperBarComponent = uiManager.getTransform(scenarioUpperBanner).gameObject.AddComponent<DownloadProgressBarComponent>();
            // The scenario banner starts hidden and is shown only through
            // MessageID_ShowScenarioUpperBanner.
            scenarioUpperBarComponent.SetActive(false);
        }

        public override void OnInitialize()
        {
            TriLogger.Log("======= LoadTask Initialize");

            InitializeCollider();

            MakeBackground();

            // Runs after the collider and background exist, so a MessageID_ShowTips sent from this
            // callback finds the collider in place.
            setting.OnTaskInitialized();
        }

        private void InitializeCollider()
        {
            var startupBundleGameObject = startupBundleComponent.gameObject;
            
            tipsSwitchCollider = startupBundleGameObject.AddComponent<BoxCollider>();
            // A 1000 by 1000 box over the panel lets clicks reach OnTipsNext through the
            // UIEventListener. It stays disabled until tips are shown.
            tipsSwitchCollider.size = new Vector3(1000f, 1000f, 1f);
            tipsSwitchCollider.enabled = false;

            var eventListener = startupBundleGameObject.AddComponent<UIEventListener>();
            eventListener.onClick = OnTipsNext;
        }

        private void SetCollider(bool enable)
        {
            tipsSwitchCollider.enabled = enable;
        }

        private void MakeBackground()
        {
            // WorldRoot is created only once and parents the background, so destroying it in
            // OnRelease also removes the background instance.
            if (worldRoot == null)
            {
                worldRoot = new GameObject("WorldRoot");
            }

            //ローディング画面背景
            GameObject prefabs=backgroundAnimationPrefab;
            GameObject backgroundAnime = Object.Instantiate(prefabs, Vector3.zero, Quaternion.identity) as GameObject;

            backgroundAnime.transform.parent = worldRoot.transform;
        }
		
        private void OnTipsNext(GameObject go)
        {
            // Only sets the request flag; tipsControl.Update, called each late update, is where it
            // is read.
            tipsControl.RequestNext = true;
        }

        public override void OnRelease()
        {
            TriLogger.Log("======= LoadTask Release");

            uiManager.cleanUp();

            Object.Destroy(worldRoot);
            worldRoot = null;

            base.OnRelease();
        }

        public override void OnLateUpdate()
        {
            base.OnLateUpdate();

            // ProgressMax stays 0 until DownloadProgress sets it, so the bars are not updated
            // before the download has started and never receive a zero maximum.
            if (ProgressMax != 0)
            {
                startupBundleComponent.UpdateProgress(degreeOfProgress, ProgressMax);
                scenarioUpperBarComponent.UpdateProgress(degreeOfProgress, ProgressMax);
                ObserveHideScenarioUpperBar();
            }

            tipsControl.Update();
        }

        /// <summary>読込中のみ表示を優先する為、終了の監視</summary>
        private void ObserveHideScenarioUpperBar()
        {
            if (IsAssetBundleDownloadEnd)
            {
                // Counts down only while the wait time is positive. The banner is hidden once,
                // about one second after the download-end flag is seen, and later frames do
                // nothing.
                if (0f < scenarioBannerHideWaitTime)
                {
                    scenarioBannerHideWaitTime -= Time.deltaTime;
                    if (scenarioBannerHideWaitTime <= 0f)
                    {
                        scenarioUpperBarComponent.SetActive(false);
                    }
                }
            }
        }

        private int ProgressMax { get; set; }

        /// <summary>全てのダウンロードが完了したか</summary>
        private bool IsAssetBundleDownloadEnd
        {
            get;
            set;
        }

        private void UpdateProgressMessage(DownloadProgressBarComponent.eDOWNLOAD_PROGRESS message)
        {
            startupBundleComponent.UpdateProgressMessage(message);
            scenarioUpperBarComponent.UpdateProgressMessage(message);
        }

        /// <summary>
        /// ダウンロード
        /// </summary>
        IEnumerator DownloadProgress()
        {
            GameMainObject gameMainObject = GameMainObject.GetInstance();

            // 前にロードした物を解放
            TriLogger.Log("======= StartupBundleTask UnloadCommon");
            gameMainObject.UnloadCommon();            

            // 色々プログレス数を足していく
            ProgressMax = gameMainObject.LoadCommonActionCoun;

            // DownloadするBundle名
            startupBundles = null;

            // Repeats until LoadStartupBundleList returns a list. Each failure waits on the
            // reconnect dialog before retrying, with no retry limit.
            do{
                TriLogger.Log("======= StartupBundleTask LoadStartupBundleList");

                startupBundleComponent.UpdateProgressMessage(DownloadProgressBarComponent.eDOWNLOAD_PROGRESS.CHECKING);

                // 起動バンドルリストをサーバーから取ってくる
                yield return startupBundleComponent.StartCoroutine(LoadStartupBundleList((bundles) => { startupBundles = bundles; }));

                // 失敗した時用のダイアログを出して終了を待つ
                if (startupBundles == null)
                {
                    yield return startupBundleComponent.StartCoroutine(CommonUITask.ShowReconnectWaitDialog());
                }
            }
            while (startupBundles == null);
            
            // Adds one unit for the fetched list and one per bundle. For example, with 5 common
            // load actions and 3 bundles the maximum becomes 9: the list adds 1, the bundles add
            // 3, and LoadCommon's callback supplies the other 5 if it fires once per action.
            ProgressMax += startupBundles.Count + 1;
            ++degreeOfProgress;

            startupBundleComponent.UpdateProgressMessage(DownloadProgressBarComponent.eDOWNLOAD_PROGRESS.DOWNLOADING);

            TriLogger.Log("======= StartupBundleTask DownloadAssetBundle");

            // 起動バンドルリストをForeachしてダウンロードしていく
			AssetBundleManager manager = G.GetAssetBundleManager();
            foreach (var bundle in startupBundles)
            {
                var bundleRelativePath = bundle;

                TriLogger.Log("==== LoadTask bundlePath = " + bundleRelativePath);

                bool isError = false;

                // Each bundle is retried until a download finishes without the error callback
                // firing. isError is reset before each attempt so an earlier failure cannot force
                // another retry, and progress advances only on success.
                do
                {
                    isError = false;

                    // ダウンロード
                    yield return startupBundleComponent.StartCoroutine(manager.DownloadAssetBundle(bundleRelativePath, () => { isError = true; }));

                    // 失敗したらダイアログ出す
                    if (isError)
                    {
                        yield return startupBundleComponent.StartCoroutine(CommonUITask.ShowReconnectWaitDialog());
                    }
                    else
                    {
                        // プログレス更新
                        ++degreeOfProgress;
                    }
                }
                while (isError);
            }
				
			TriLogger.Log("======= StartupBundleTask LoadCommon");

			// The callback adds one unit per call. The download-end flag is set only after this
			// returns; setting it starts the banner's hide countdown and blocks later requests to
			// show the banner.
			yield return startupBundleComponent.StartCoroutine(gameMainObject.LoadCommon(() => { ++degreeOfProgress; }));
            // ダウンロード終了フラグ
            IsAssetBundleDownloadEnd = true;

            // These remaining loads are not counted in ProgressMax, so the bars can show full
            // before they finish.
            yield return startupBundleComponent.StartCoroutine(G.GetAssetBundleManager().RequestMyCharacterAssetBundles());

            yield return startupBundleComponent.StartCoroutine(UpdateStackedItemInventory());

            yield return startupBundleComponent.StartCoroutine(UpdateStackedItemSourceData());

            // ロード終了
            TriLogger.Log("======= StartupBundleTask Complete");
            startupBundleComponent.UpdateProgressMessage(DownloadProgressBarComponent.eDOWNLOAD_PROGRESS.COMPLETE);

            // Fires only after every step above has finished, including any retries.
            setting.OnDownloadComplete();
        }

        /// <summary>
        /// スタックアイテムインベントリの更新
        /// </summary>
        IEnumerator UpdateStackedItemInventory()
        {
            // Polls each frame until UpdateInventory's callback fires. The items and responseType
            // are not inspected, so startup continues whatever the callback reports.
            bool isCompleted = false;
            G.StackedItemInventory.UpdateInventory((items, responseType) =>
            {
                isCompleted = true;
            });
            while (!isCompleted)
            {
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// スタックアイテムデータの取得
        ///     ソースデータSourceTypeとSourceIdを取得
        /// </summary>
        IEnumerator UpdateStackedItemSourceData()
        {
            StackedItemSourceRequester request = new StackedItemSourceRequester();
            // Constructing the requester sends the request; this loop only waits for IsDone, which
            // is set on success and on error alike.
            while (!request.IsDone)
            {
                yield return null;
            }
        }

        /// <summary>
        /// DLList
        /// </summary>
        IEnumerator LoadStartupBundleList(System.Action<List<string>> onFinished)
        {
            #region load bundle names
            bool isDownloadError = false;
            // The names are loaded into G.dataloadManager.StartupBundleNames. A failure reports
            // null, which makes DownloadProgress show the reconnect dialog and try again.
            yield return startupBundleComponent.StartCoroutine(G.dataloadManager.LoadStartupBundleList(() => { isDownloadError = true; }));
            if (isDownloadError)
            {
                onFinished(null);
                yield break;
            }
            #endregion load bundle names

            // ダウンロードするバンドルを作る
            List<string> bundles = new List<string>();
            List<string> cachedBundles = new List<string>();
            // Only the bundles list filled by this call is handed to onFinished.
            yield return startupBundleComponent.StartCoroutine(G.GetAssetBundleManager().ListupDownloadNecessaryAssetBundles(G.dataloadManager.StartupBundleNames, bundles, cachedBundles));
            onFinished(bundles);
        }

        public override System.Object HandleMessage(Message message)
        {
            TriLogger.Log("======= LoadTask HandleMessage " + message.ID);

            switch (message.ID)
            {
                case MessageID_StartDownload:
                    // Every StartDownload message starts a new DownloadProgress coroutine on the
                    // component.
                    startupBundleComponent.StartCoroutine(DownloadProgress());
                    break;

                case MessageID_ShowTips:
                    tipsControl.SetTitleTips();
                    startupBundleComponent.ShowTips();
                    // The collider is enabled together with the tips so clicks advance them, and
                    // HideTips disables it again.
                    SetCollider(true);
                    break;

                case MessageID_HideTips:
                    {
                        SetCollider(false);
                        startupBundleComponent.HideTips();
                    }
                    break;

                case MessageID_ShowScenarioUpperBanner:
                    {
                        var enable = (bool)message.param;
                        // Hiding is always applied, but showing is ignored once all downloads have
                        // ended, so the banner cannot reappear after its hide countdown.
                        if (!enable || !IsAssetBundleDownloadEnd)
                        {
                            scenarioUpperBarComponent.SetActive(enable);
                        }
                    }
                    break;
            }

            return null;
        }

        private class StackedItemSourceRequester
        {
            public bool IsDone { get; private set; }

            public StackedItemSourceRequester()
            {
                ApiStackedItemDetails apiStackedItemDetails = new ApiStackedItemDetails();
                apiStackedItemDetails.Initialize(ApiErrorConfig.eSCREENID.TITLE_LOGIN,
                    ApiStackedItemDetailsComplete, ApiStackedItemDetailsError);
                WebRequestManager.WebRequest(apiStackedItemDetails);
            }

            private void ApiStackedItemDetailsComplete(ApiBase data)
            {
                ApiStackedItemDetails apiStackedItemDetails = data as ApiStackedItemDetails;

                for (int i = 0; i < apiStackedItemDetails.ApiResponse.Value.MasterStackedItemDetails.Count; i++)
                {
                    MasterStackedItemDetail stackedItemDetail = apiStackedItemDetails.ApiResponse.Value.MasterStackedItemDetails[i];
                    // Only details whose Id is already in etcItemDataParamHolder get a Source; the
                    // rest are skipped.
                    if (G.etcItemDataParamHolder.ContainsKey((uint)stackedItemDetail.Id))
                    {
                        G.etcItemDataParamHolder[(uint)stackedItemDetail.Id].SetSource(stackedItemDetail.Source);
                    }
                }
                IsDone = true;
            }

            private void ApiStackedItemDetailsError(ApiBase data, ApiErrorConfig.eACTION selecedAction)
            {
                // Errors also set IsDone, so UpdateStackedItemSourceData moves on with item
                // sources unchanged.
                IsDone = true;
            }
        }
    }
}
