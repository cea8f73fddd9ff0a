/*
 * Runs the guild ranking panel: two tab rows choosing brave or arena points and the current or
 * previous period, a block for the player's own guild, a campaign balloon, the period label and a
 * scrolling list of banner rows. The base class first passes each named child to
 * SetupByGameObjectData, then InitializeAfterSetupGameObjectList builds the balloon and hides the
 * panel. Setup shows it, selects the default tabs and instantiates the banner pool, and
 * UpdateRanking fills the pool from fetched data. Tab presses only update isBrave or isCurrent and
 * raise the OnSelect callbacks, leaving the caller to fetch data and call UpdateRanking again;
 * Open and Close play tweens and switch a collision blocker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// ギルドランキングのコンポーネントです.
/// </summary>
public class GuildRankingComponent : GameObjectListComponentBase
{
    /// <summary>
    /// ブースト情報を取り扱います.
    /// </summary>
    class UICampaignBalloon
    {
        GameObject root;    //!< ルートオブジェクト

        //　UIパーツ
        UILabel paramLabel; //!< 倍率ラベル

        /// <summary>
        /// Initializes a new instance of the <see cref="GuildRankingComponent.UICampaignBalloon"/> class.
        /// </summary>
        /// <param name="objList">Object list.</param>
        public UICampaignBalloon (Art_GameObjectList objList)
        {
            // The balloon's root is the "node0" child of the panel; its caption is "text2" and its multiplier "text1".
            root = objList.FindByName ("node0");

            // The static caption is written once here; Setup writes only the multiplier label.
            UILabel label = objList.FindByName ("text2").GetComponent<UILabel> ();
            var format = LANRIVEX.Tables.String.ConvertString (394625);
            label.text = format;
            this.paramLabel = objList.FindByName ("text1").GetComponent<UILabel> ();
        }

        public void Setup (int param)
        {
            // Inserts the multiplier into a format string taken from the string table;
            // UpdateRanking calls this even while the balloon is hidden.
            this.paramLabel.text = LANRIVEX.Tables.String.Format (394626, param);
        }

        /// <summary>
        /// アクティブ状態の変更.
        /// </summary>
        /// <param name="isActive">If set to <c>true</c> is active.</param>
        public void SetActive (bool isActive)
        {
            root.SetActive (isActive);
        }
    }

    /// <summary>
    /// プレイヤー自身の情報を取り扱います.
    /// </summary>
    class UIPlayerDetail
    {
        /// <summary>
        /// The whole list object; it is hidden when there is no own-guild data.
        /// </summary>
        GameObject root;    //!< ルートオブジェクト

        // UIパーツ
        UIButton bannerButton;  //!< バナーボタン

        GameObject arenaRoot;   //!< アリーナルート
        GameObject braveRoot;   //!< ブレイブルート

        GameObject rankinRoot;     //!< インルート
        GameObject rankoutRoot; //!< アウトルート

        UILabel rateLabel;  //!< レートラベル
        UILabel rankLabel;  //!< 順位ラベル

        /// <summary>
        /// Initializes a new instance of the <see cref="GuildRankingComponent.UIPlayerDetail"/> class.
        /// </summary>
        /// <param name="objList">Object list.</param>
        public UIPlayerDetail (Art_GameObjectList objList)
        {
            root = objList.gameObject;

            bannerButton = objList.FindByName ("button").GetComponent<UIButton> ();

            arenaRoot = objList.FindByName ("node0");
            braveRoot = objList.FindByName ("node1");

            rankinRoot = objList.FindByName ("node2");
            rankoutRoot = objList.FindByName ("node3");

            rateLabel = objList.FindByName ("text0").GetComponent<UILabel> ();
            rankLabel = objList.FindByName ("text1").GetComponent<UILabel> ();
        }

        /// <summary>
        /// セットアップを行います.
        /// </summary>
        /// <param name="isBraveMode">If set to <c>true</c> is brave mode.</param>
        /// <param name="myData">My data.</param>
        public void Setup (bool isBraveMode , LANRIVEX.Api.GuildPointRanker myData)
        {
            // With null data the block is hidden and the method returns before any member of
            // myData is read.
            root.SetActive (myData != null);
            if (myData == null) {
                return;
            }

            arenaRoot.SetActive (!isBraveMode);
            braveRoot.SetActive (isBraveMode);

            // An empty RankingNullable selects the out-of-ranking node instead of the in-ranking
            // node; the two are always set to opposite states.
            rankinRoot.SetActive (myData.RankingNullable.HasValue);
            rankoutRoot.SetActive (!myData.RankingNullable.HasValue);

            // Both labels are written whatever the mode; isBraveMode only decides which of node0
            // and node1 is visible.
            rankLabel.text = myData.Ranking.ToString ("#,0");
            rateLabel.text = myData.Point.ToString ("#,0");
        }
    }

    /// <summary>
    /// 開催期間の情報を取り扱います.
    /// </summary>
    class UISession
    {
        // UIパーツ
        UILabel sessionLabel;   //!< 開催期間ラベル

        /// <summary>
        /// Initializes a new instance of the <see cref="GuildRankingComponent.UISession"/> class.
        /// </summary>
        /// <param name="objList">Object list.</param>
        public UISession (Art_GameObjectList objList)
        {
            sessionLabel = objList.FindByName ("text0").GetComponent<UILabel> ();
        }

        /// <summary>
        /// セットアップを行います.
        /// </summary>
        /// <param name="startAt">Start at.</param>
        /// <param name="endAt">End at.</param>
        public void Setup (DateTime startAt , DateTime endAt)
        {
            // Both times are formatted as zero-padded year/month/day and 24-hour hour:minute
            // before being placed into the table format string.
            sessionLabel.text = LANRIVEX.Tables.String.Format (394620, startAt.ToString ("yyyy/MM/dd HH:mm") , endAt.ToString ("yyyy/MM/dd HH:mm"));
        }
    }

    enum eANIMATION
    {
        OPEN,
        CLOSE
    }

    /// <summary>
    /// PrefabのPathを返します.
    /// </summary>
    /// <value>The prefab path.</value>
    public static string PrefabPath{
        get{
            return "UI/Common/Component/pre_Pnl_Guild_Ranking";
        }
    }

    /// <summary>
    /// アニメーションの管理用配列
    /// </summary>
    Dictionary<eANIMATION , Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens> ();

    /// <summary>
    /// メインタブコントロール
    /// </summary>
    UITabControl mainTab;

    /// <summary>
    /// ブースト情報管理
    /// </summary>
    UICampaignBalloon balloon;

    /// <summary>
    /// 自分自身の情報管理
    /// </summary>
    UIPlayerDetail myselfInfo;

    /// <summary>
    /// 期間の情報管理
    /// </summary>
    UISession session;

    /// <summary>
    /// サブタブコントロール
    /// </summary>
    UITabControl subTab;

    /// <summary>
    /// スクロールビュー
    /// </summary>
    UIScrollView scrollView;

    /// <summary>
    /// バナーグリッド
    /// </summary>
    UIGrid bannerGrid;

    /// <summary>
    /// バナー管理
    /// </summary>
    List<GuildRankingBannerComponent> banners = new List<GuildRankingBannerComponent> ();

    /// <summary>
    /// Switched on when Open starts and off only after the close tween finishes.
    /// </summary>
    GameObject uiCollision; //!< UIコリジョン
    /// <summary>
    /// Shown instead of the own-guild details when UpdateRanking receives no own-guild data.
    /// </summary>
    GameObject unattachedObject;   //!< 未加入時のオブジェクト

    /// <summary>
    /// ブレイブポイントが押されたときの処理です
    /// </summary>
    public Action OnSelectBrave;

    /// <summary>
    /// アリーナポイントが押されたときの処理です
    /// </summary>
    public Action OnSelectArena;

    /// <summary>
    /// 現在ランキングが押されたときの処理です
    /// </summary>
    public Action OnSelectCurrent;

    /// <summary>
    /// 前回ランキングが押されたときの処理です
    /// </summary>
    public Action OnSelectPrevious;

    /// <summary>
    /// ギルドの詳細UIを開くための処理が設定されます.
    /// </summary>
    public Action<int> OnOpenGuildDetailUI;

    /// <summary>
    /// Set by Setup and by the point tabs; UpdateRanking reads it to pick the point block for the
    /// own-guild block and for each banner.
    /// </summary>
    bool isBrave;   //!< ギルドポイントであるかどうか
    bool isCurrent; //!< ギルドランキングの期間であるかどうか

    protected override void SetupByGameObjectData (GameObjectData obj)
    {
        base.SetupByGameObjectData (obj);

        // Each case binds a child by its name in the prefab; names with no case are ignored.
        switch (obj.name) {
        case "text0":
            var format = LANRIVEX.Tables.String.ConvertString (329083);
            UILabel label = obj.obj.GetComponent<UILabel>();
            label.text = format;
            break;
        case "list0":
            AttachMainTab (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "list1":
            myselfInfo = new UIPlayerDetail (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "list2":
            AttachSubTab (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "list3":
            session = new UISession (obj.obj.GetComponent<Art_GameObjectList> ());
            break;
        case "list4":
            unattachedObject = obj.obj;
            break;
        case "scrollview":
            scrollView = obj.obj.GetComponent<UIScrollView> ();
            break;
        case "scrollview_grid":
            bannerGrid = obj.obj.GetComponent<UIGrid> ();
            // Removes whatever children the prefab placed under the grid, so it holds only the
            // banners CreateBanner adds.
            bannerGrid.gameObject.DestroyAllChildren();
            break;
        case "button0":
            var button = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(button.onClick, PushClose);
            break;
        case "tween0":
            // Dictionary.Add throws if a second child with the same name arrives; Open and Close
            // index the dictionary directly and throw KeyNotFoundException if their tween was
            // never bound.
            anim.Add (eANIMATION.OPEN , obj.obj.GetComponent<Art_UIPlayTweens>());
            anim [eANIMATION.OPEN].AttachTweenObserver ();
            break;
        case "tween1":
            anim.Add (eANIMATION.CLOSE , obj.obj.GetComponent<Art_UIPlayTweens>());
            anim [eANIMATION.CLOSE].AttachTweenObserver ();
            break;
        case "collision":
            uiCollision = obj.obj;
            break;
        default:
            break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList ()
    {
        base.InitializeAfterSetupGameObjectList ();
        // Runs after every child is bound; the balloon reads the panel's own object list rather
        // than a child list, and hiding the panel here keeps it invisible until Setup.
        balloon = new UICampaignBalloon (CurrentGameObjectList);
        gameObject.SetActive (false);
    }

    /// <summary>
    /// メインタブをアタッチします.
    /// </summary>
    /// <param name="objList">Object list.</param>
    private void AttachMainTab (Art_GameObjectList objList)
    {
        mainTab = new UITabControl ();
        // Tab 0 is brave points and tab 1 arena points, matching the index Setup passes to
        // SetDefaultTab; the handlers ignore the index argument.
        mainTab.AddTab (objList.FindByName ("button0") , (index) =>  PushBravePointTab ());
        mainTab.AddTab (objList.FindByName ("button1") , (index) =>  PushArenaPointTab ());
    }

    /// <summary>
    /// サブタブをアタッチします.
    /// </summary>
    /// <param name="objList">Object list.</param>
    private void AttachSubTab (Art_GameObjectList objList)
    {
        subTab = new UITabControl ();
        // Tab 0 is the current period and tab 1 the previous one.
        subTab.AddTab (objList.FindByName ("button0") , (index) => PushCurrentRankingTab ());
        subTab.AddTab (objList.FindByName ("button1") , (index) => PushPreviousRankingTab ());
    }

    /// <summary>
    /// ヘッダのセットアップを行います.
    /// </summary>
    /// <param name="bannerMax">Banner max.</param>
    /// <param name="isBraveMode">If set to <c>true</c> is brave mode.</param>
    /// <param name="isCurrentMode">If set to <c>true</c> is current mode.</param>
    public void Setup (uint bannerMax , bool isBraveMode , bool isCurrentMode)
    {
        gameObject.SetActive (true);

        isBrave = isBraveMode;
        isCurrent = isCurrentMode;

        // For example, isBraveMode true and isCurrentMode false select main tab 0 and sub tab 1.
        mainTab.SetDefaultTab (isBraveMode ? 0 : 1);
        subTab.SetDefaultTab (isCurrentMode ? 0 : 1);

        // Each call appends bannerMax more banners and none are removed, so repeated calls grow
        // the pool.
        CreateBanner (bannerMax);
    }

    void CreateBanner (uint bannerMax)
    {
        var prefab = GuildRankingBannerComponent.GetPrefab;
        // The int counter and the uint limit are both widened to long for the comparison;
        // bannerMax 0 creates nothing.
        for (int i = 0; i < bannerMax; ++i) {
            var banner = UnityEngine.Object.Instantiate (prefab) as GameObject;
            // Zero-padded names keep the grid's alphabetic sort in creation order: banner_009
            // sorts before banner_010, whereas unpadded banner_10 would sort before banner_9. The
            // padding holds that order for up to 1000 banners.
            banner.name = "banner_" + i.ToString("000");
            banner.transform.SetParentAndReset(bannerGrid.transform);

            var bannerComponent = banner.AddComponent<GuildRankingBannerComponent> ();
            // Each banner's click passes its guild id through PushBanner to OnOpenGuildDetailUI.
            bannerComponent.OnClick = PushBanner;

            banners.Add (bannerComponent);
        }
    }

    /// <summary>
    /// ランキングを更新します.
    /// </summary>
    /// <param name="myself">Myself.</param>
    /// <param name="data">Data.</param>
    public void UpdateRanking (LANRIVEX.Api.GuildPointRanker myself , GuildRankingController.GuildRankersData data , int campaignEffect)
    {
        // The balloon shows only when own-guild data exists, but its multiplier is written either
        // way.
        balloon.SetActive (myself != null);
        balloon.Setup (campaignEffect);
        myselfInfo.Setup (isBrave , myself);
        unattachedObject.SetActive (myself == null);
        // startAt and endtAt are nullable; Value throws InvalidOperationException if either is
        // empty, so the data must carry both.
        session.Setup (data.startAt.Value , data.endtAt.Value);

        // Rows are reused rather than created: with 50 banners and 30 rankers, rows 0 to 29 are
        // filled and rows 30 to 49 hidden; rankers beyond the banner count are not shown.
        for (int i = 0; i < banners.Count; ++i) {
            banners[i].gameObject.SetActive (i < data.rankers.Count);
            if (i < data.rankers.Count) {
                banners[i].Setup (isBrave , data.rankers[i]);
            }
        }

        Reposition ();
    }

    /// <summary>
    /// グリッドの再配置を行います.
    /// </summary>
    void Reposition ()
    {
        // hideInactive keeps hidden rows from taking grid slots, and the alphabetic sort by name
        // keeps rows in ranker order; the drag amount of 0, 0 then returns the list to its start.
        bannerGrid.sorting = UIGrid.Sorting.Alphabetic;
        bannerGrid.hideInactive = true;
        bannerGrid.enabled = true;
        bannerGrid.Reposition ();
        scrollView.SetDragAmount (0 , 0 , true);
    }

    /// <summary>
    /// オープンアニメーションを開始します.
    /// </summary>
    /// <param name="onTweenEnd">On tween end.</param>
    public void Open (Action onTweenEnd)
    {
        // The blocker goes on before the open tween starts; Close turns it off only in the tween's
        // completion callback.
        uiCollision.SetActive (true);
        anim [eANIMATION.OPEN].Play (onTweenEnd);
    }

    /// <summary>
    /// クローズアニメーションを開始します.
    /// </summary>
    /// <param name="onTweenEnd">On tween end.</param>
    public void Close (Action onTweenEnd)
    {
        // After the close tween the blocker and the whole panel are deactivated before the
        // caller's callback runs; the panel becomes visible again only through Setup.
        anim [eANIMATION.CLOSE].Play (() => {
            uiCollision.SetActive (false);
            gameObject.SetActive (false);
            if (onTweenEnd != null) {
                onTweenEnd ();
            }
        });
    }

    void PushBravePointTab ()
    {
        // Plays the select sound, records the mode and raises the callback; the banners keep
        // showing old data until the caller calls UpdateRanking.
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        isBrave = true;
        if (OnSelectBrave != null) {
            OnSelectBrave ();
        }
    }

    void PushArenaPointTab ()
    {
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        isBrave = false;
        if (OnSelectArena != null) {
            OnSelectArena ();
        }
    }

    void PushCurrentRankingTab ()
    {
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        isCurrent = true;
        if (OnSelectCurrent != null) {
            OnSelectCurrent ();
        }
    }

    void PushPreviousRankingTab ()
    {
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        isCurrent = false;
        if (OnSelectPrevious != null) {
            OnSelectPrevious ();
        }
    }

    void PushBanner (int guildId)
    {
        // A null callback makes the click do nothing beyond the banner's own sound.
        if (OnOpenGuildDetailUI != null) {
            OnOpenGuildDetailUI (guildId);
        }
    }

    void PushClose ()
    {
        G.audioManager.PlaySE( 1002, eSOUNDPRIORITY.SYSTEM_SE );
        // Passing null is allowed because the close callback checks onTweenEnd before calling it.
        Close (null);
    }
}
