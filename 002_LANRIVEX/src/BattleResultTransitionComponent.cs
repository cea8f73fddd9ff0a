/*
 * The last step of the result screen: it shows the player's stamina, the progress row for the
 * current stage's group, and one of three button sets. These are the portal-matching room buttons,
 * a win set with one retry-or-next button, or a lose set with retry and character buttons. Setup
 * first binds named children and wraps list0 to list2 in helper objects.
 * `InitializeAfterSetupGameObjectList` then points the helpers' callbacks at this class's
 * handlers. `Open` (result flow) or `OpenForLobby` stores the stage in `nowStage`, which every
 * later handler reads. Each handler plays a sound, calls the assigned outer callback, and sets
 * `IsDone`. Retry and next do so only after the stamina check completes.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// リザルト画面：画面推移Component
/// </summary>
public class BattleResultTransitionComponent : BattleResultProgressComponent
{
    /// <summary>
    /// Keys for `anim`: the private `Open` plays `OPEN`, and `CloseAnimation` returns `CLOSE`.
    /// </summary>
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private enum eMODE
    {
        PORTALMATCHING,
        RETRY,
        NEXTSTAGE,
        LOSE,
    }

    /// <summary>
    /// Shows current and maximum stamina as "current/max".
    /// </summary>
    private UILabel staminaLabel;

    /// <summary>
    /// Each wrapper owns one list child and turns its buttons into plain callbacks that this class
    /// assigns after setup.
    /// </summary>
    private FreePlayItems freePlayItems;
    private PortalMatchingItems portalMatchingItems;
    private LoseItems loseItems;

    /// <summary>
    /// Created under "node0" during setup, then filled with the stage group on every `Open`.
    /// </summary>
    private StageProgressComponent stageProgress;

    /// <summary>
    /// Switched on at the start of every `Open`.
    /// </summary>
    private GameObject backGroundCollision;

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    // //////////////////////////////////////////////////////////// 外部からの指示用コールバック
    public System.Action OnClose;
    /// <summary>
    /// Receives the stage to start: `nowStage` for retry, or the stage after it for next.
    /// </summary>
    public System.Action<StageData> OnSelectStage;

    /// <summary>
    /// Called by the lose set's character button, before `IsDone` is set.
    /// </summary>
    public System.Action OnGotoCharacter;

    /// <summary>ポータルマッチング：部屋を作る</summary>
    public System.Action OnMakeRoom;
    /// <summary>ポータルマッチング：部屋を探す</summary>
    public System.Action OnFindRoom;

    /// <summary>
    /// Set by each `Open`. `Retry`, `NextStage` and `OnStaminaCheck` dereference it, so none of
    /// them may run before `Open`.
    /// </summary>
    private StageData nowStage;

    //------------------------------------------------------------
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        // Child names not listed here are ignored, and a missing list child leaves its wrapper
        // null for the callback wiring below.
        switch (obj.name)
        {
            case "button0":
                {
                    var button = obj.obj.GetComponent<UIButton>();
                    EventDelegate.Add(button.onClick, this.PushClose);
                    obj.obj.AddComponent<UIBackKeyEventComponent>();
                }
                break;

            case "text0":
                this.staminaLabel = obj.obj.GetComponent<UILabel>();
                break;

            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "list0":
                // Each wrapper finds its own buttons and labels inside the list by name in its
                // constructor.
                this.freePlayItems = new FreePlayItems(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list1":
                this.portalMatchingItems = new PortalMatchingItems(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "list2":
                this.loseItems = new LoseItems(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "node0":
                var parent = obj.obj;
                // Removes whatever node0 already holds, so the progress component created next is
                // its only child.
                parent.DestroyAllChildren();
                this.stageProgress = StageProgressComponent.MakeProgressComponent(parent.transform);
                break;

            case "collision":
                this.backGroundCollision = obj.obj;
                break;
        }
    }

    //------------------------------------------------------------
    protected override void InitializeAfterSetupGameObjectList()
    {
        // Runs after every setup entry, so the three wrappers already exist whatever order the
        // children came in. If one list child was absent, the assignment to it throws
        // `NullReferenceException`.
        this.freePlayItems.OnRetry = this.Retry;
        this.freePlayItems.OnNextStage = this.NextStage;
        this.loseItems.OnRetry = this.Retry;
        this.loseItems.OnGotoCharacter = this.GotoCharacter;
        this.portalMatchingItems.OnMakeRoom = this.MakeRoom;
        this.portalMatchingItems.OnFindRoom = this.FindRoom;
    }

    //------------------------------------------------------------
    public override void Open(UIBattleResultData resultData)
    {
        // The result flow always passes `false` for the next-stage flag. So after a normal win,
        // `SetupForZakoStage` gets `isNextButton` false and shows a retry button labelled with the
        // current stage's stamina.
        this.Open(resultData.PlayStage, resultData.NextStage, resultData.Result.m_win, resultData.IsPortalMatching, false);
    }

    //------------------------------------------------------------
    public void OpenForLobby(StageData stage, bool isPortalMatching, bool isWin)
    {
        // The lobby path finds the next stage itself and enables the next button only for stages
        // that are not event stages.
        this.Open(stage, StageData.GetNextStage(stage), isWin, isPortalMatching, !stage.IsEventStage);
    }

    //------------------------------------------------------------
    private void Open(StageData stage, StageData nextStage, bool isWin, bool isPortalMatching, bool isActiveNextStageButton)
    {
        // Enabled before anything else in the open sequence.
        this.backGroundCollision.SetActive(true);

        this.nowStage = stage;
        // For example, stamina 12 of 50 shows "12/50".
        this.staminaLabel.text = string.Format("{0}/{1}", G.UserInfo.stamina, G.UserInfo.maxStamina);

        // このステージと同じグループのstageを取得する
        var progresserList = StageData.GetGroupStages(this.nowStage);

        // ポータルマッチング時の表示
        if (isPortalMatching == true)
        {
            // ポータルマッチング時の初期化
            this.freePlayItems.SetActive(false);
            // Portal matching hides both free-play sets and shows only the room buttons.
            this.loseItems.SetActive(false);
            this.portalMatchingItems.SetActive(true);

            this.portalMatchingItems.Setup();
        }
        // フリープレイ時の表示
        else
        {
            // フリープレイ時の初期化
            this.portalMatchingItems.SetActive(false);

            // 勝った時の設定
            this.freePlayItems.SetActive(isWin);
            // 負けた時の設定
            this.loseItems.SetActive(!isWin);

            // Win cases: a boss stage, or a non-boss stage with no next stage, gets the boss setup
            // with retry only. A non-boss stage with a next stage gets the zako setup, where the
            // flag picks retry or next.
            if (isWin == true)
            {
                if (this.nowStage.IsBossStage == true)
                {
                    this.freePlayItems.SetupForBossStage(this.nowStage.ConsumeStaminaToStringLight());
                }
                else if (nextStage != null)
                {
                    this.freePlayItems.SetupForZakoStage(this.nowStage.ConsumeStaminaToStringLight(), nextStage.ConsumeStaminaToStringLight(), isActiveNextStageButton);
                }
                else
                {
                    this.freePlayItems.SetupForBossStage(this.nowStage.ConsumeStaminaToStringLight());
                }
            }
            else
            {
                // On a loss, a null stage leaves the lose label as it was, but the set is still
                // shown by the `SetActive` above.
                if (this.nowStage != null)
                {
                    this.loseItems.Setup(this.nowStage.ConsumeStaminaToStringLight());
                }
            }
        }

        // ステージリストのセットアップ
        this.stageProgress.ShowAndSetup(progresserList, this.nowStage);

        // 優:「リザルト画面：攻略ステージ推移」を開く 
        this.anim[eANIMATION.OPEN].Play();
    }

    //------------------------------------------------------------
    protected override Art_UIPlayTweens CloseAnimation
    {
        get
        {
            return this.anim[eANIMATION.CLOSE];
        }
    }

    // //////////////////////////////////////////////////////////// ボタン処理
    //------------------------------------------------------------
    /// <summary>優:［clz_result_moving_close］を押した時の処理</summary>
    private void PushClose()
    {
        // This close button uses sound 1001, while every other button here uses 1000.
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);

        // リザルト側からの「画面を閉じたい」を通知
        this.OnClose.Invoke();

        // Set after the outer `OnClose` callback has run.
        this.IsDone = true;
    }

    //------------------------------------------------------------
    /// <summary>優:［一人用：リトライ］を押したときの処理</summary>
    private void Retry()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        // `OnSelectStage` and `IsDone` happen only in the check's completion callback. If the
        // player cancels, the check closes and this screen stays open with `IsDone` unchanged.
        this.OnStaminaCheck(this.nowStage, () =>
        {
            if (this.OnSelectStage != null)
            {
                this.OnSelectStage(this.nowStage);
            }

            this.IsDone = true;
        });
    }

    //------------------------------------------------------------
    /// <summary>優:［一人用：進む］を押したときの処理</summary>
    private void NextStage()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        // The next stage is looked up twice: once for the stamina check and again inside the
        // completion callback for `OnSelectStage`.
        this.OnStaminaCheck(StageData.GetNextStage(this.nowStage), () =>
        {
            if (this.OnSelectStage != null)
            {
                this.OnSelectStage(StageData.GetNextStage(this.nowStage));
            }

            this.IsDone = true;
        });
    }

    //------------------------------------------------------------
    /// <summary>優:［負けした時］のボタンを押したときの処理</summary>
    private void GotoCharacter()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        if (this.OnGotoCharacter != null)
        {
            this.OnGotoCharacter();
        }
        // `IsDone` is set whether or not an outer callback is assigned; the same holds for
        // `MakeRoom` and `FindRoom`.
        this.IsDone = true;
    }

    //------------------------------------------------------------
    private void MakeRoom()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        if (this.OnMakeRoom != null)
        {
            this.OnMakeRoom();
        }
        this.IsDone = true;
    }

    //------------------------------------------------------------
    private void FindRoom()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);

        if (this.OnFindRoom != null)
        {
            this.OnFindRoom();
        }
        this.IsDone = true;
    }

    //------------------------------------------------------------
    private void OnStaminaCheck(StageData checkStage, System.Action onComplete)
    {
        // The error-screen id comes from the current stage, not from the checked one. A next-stage
        // check after a non-boss stage therefore still reports `ZAKO_RESULT`.
        var screenId = (this.nowStage.IsBossStage == false) ? ApiErrorConfig.eSCREENID.ZAKO_RESULT : ApiErrorConfig.eSCREENID.BOSS_RESULT;

        var startCheck = new QuestStartCheckController();
        // Both paths close the check with `null`. Only completion then runs `onComplete`, after
        // the close call.
        startCheck.OnCancel = () =>
        {
            startCheck.Close(null);
        };
        startCheck.OnComplete = () =>
        {
            startCheck.Close(null);
            onComplete();
        };
        startCheck.StartForOwner(screenId, checkStage);
    }

    // //////////////////////////////////////////////////////////// ハウジングクラス
    private class FreePlayItems
    {
        private GameObject root;

        private UILabel stageStaminaLabel;

        private UIButton stageButton;
        private UISprite buttonTextSprite;

        /// <summary>
        /// Set by `Setup`. Decides whether `pushButton` fires `OnNextStage` (true) or `OnRetry`
        /// (false).
        /// </summary>
        private bool isNext;

        /// <summary>
        /// ボタンは「もう一度挑戦」
        /// </summary>
        public System.Action OnRetry;

        /// <summary>
        /// ボタンは「次のステージに進む」
        /// </summary>
        public System.Action OnNextStage;

        public FreePlayItems(Art_GameObjectList objList)
        {
            this.root = objList.gameObject;
            this.stageButton = objList.FindByName("button1").GetComponent<UIButton>();
            EventDelegate.Add(this.stageButton.onClick, this.pushButton);

            this.stageStaminaLabel = objList.FindByName("text1").GetComponent<UILabel>();

            this.buttonTextSprite = objList.FindByName("icon0").GetComponent<UISprite>();
        }

        //------------------------------------------------------------
        private void pushButton()
        {
            if (this.isNext == true)
            {
                if (this.OnNextStage != null)
                {
                    this.OnNextStage();
                }
            }
            else
            {
                if (this.OnRetry != null)
                {
                    this.OnRetry();
                }
            }
        }

        //------------------------------------------------------------
        /// <summary>ボス戦</summary>
        public void SetupForBossStage(string nowStageStamina)
        {
            // Boss setup always shows the current stage's stamina and forces the retry mode.
            this.stageStaminaLabel.text = nowStageStamina;

            this.Setup(false);
        }

        //------------------------------------------------------------
        /// <summary>雑魚戦</summary>
        public void SetupForZakoStage(string nowStageStamina, string nextStageStamina, bool isNextButton)
        {
            // The label shows the stamina of the stage the button will start: the next stage when
            // `isNextButton` is true, otherwise the current one.
            this.stageStaminaLabel.text = (isNextButton == false) ? nowStageStamina : nextStageStamina;

            this.Setup(isNextButton);
        }

        //------------------------------------------------------------
        private void Setup(bool isNextButton)
        {
            // Stores the mode before showing the root, so a press always matches the sprite chosen
            // below.
            this.isNext = isNextButton;
            this.root.SetActive(true);

            // 「もう一度挑戦」
            this.buttonTextSprite.spriteName = (isNextButton == false) ? "txt_buttonBig_oneTime" : "txt_buttonBig_nextStage";
        }

        //------------------------------------------------------------
        public void SetActive(bool isActive)
        {
            this.root.SetActive(isActive);
        }
    }

    //------------------------------------------------------------
    private class PortalMatchingItems
    {
        private GameObject root;

        public System.Action OnMakeRoom;
        public System.Action OnFindRoom;

        //------------------------------------------------------------
        public PortalMatchingItems(Art_GameObjectList objList)
        {
            this.root = objList.gameObject;

            var button0 = objList.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(button0.onClick, this.makeRoom);

            var button1 = objList.FindByName("button1").GetComponent<UIButton>();
            EventDelegate.Add(button1.onClick, this.findRoom);
        }

        //------------------------------------------------------------
        private void makeRoom()
        {
            if (this.OnMakeRoom != null)
            {
                this.OnMakeRoom();
            }
        }

        //------------------------------------------------------------
        private void findRoom()
        {
            if (this.OnFindRoom != null)
            {
                this.OnFindRoom();
            }
        }

        //------------------------------------------------------------
        public void Setup()
        {
            // Only shows the set; it has no labels to fill.
            this.root.SetActive(true);
        }

        //------------------------------------------------------------
        public void SetActive(bool isActive)
        {
            this.root.SetActive(isActive);
        }
    }

    //------------------------------------------------------------
    private class LoseItems
    {
        private GameObject root;
        private UILabel nowStageStaminaLabel;

        public System.Action OnRetry;
        public System.Action OnGotoCharacter;

        public LoseItems(Art_GameObjectList objList)
        {
            this.root = objList.gameObject;

            var button0 = objList.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(button0.onClick, this.retry);

            var button1 = objList.FindByName("button1").GetComponent<UIButton>();
            EventDelegate.Add(button1.onClick, this.gotoCharacter);

            this.nowStageStaminaLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        //------------------------------------------------------------
        private void retry()
        {
            if (this.OnRetry != null)
            {
                this.OnRetry();
            }
        }

        //------------------------------------------------------------
        private void gotoCharacter()
        {
            if (this.OnGotoCharacter != null)
            {
                this.OnGotoCharacter();
            }
        }

        //------------------------------------------------------------
        public void Setup(string nowStageStaminaString)
        {
            // Shows the set and then fills the stamina label.
            this.root.SetActive(true);
            this.nowStageStaminaLabel.text = nowStageStaminaString;
        }

        //------------------------------------------------------------
        public void SetActive(bool isActive)
        {
            this.root.SetActive(isActive);
        }
    }
}
