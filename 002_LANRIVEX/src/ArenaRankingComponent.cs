/*
 * Drives the arena ranking panel. SetupByGameObjectData caches the labels, tab buttons, tweens and
 * scroll parts from each named child. InitializeAfterSetupGameObjectList then adds an
 * ArenaRankingScrollComponent built from the cached grid and scroll view. Setup fills the player's
 * own summary from the near ranking and passes its period and rankers to UpdateScrollList. Tab and
 * close presses are forwarded through the PushTab and PushClose actions, and Play runs the open or
 * close tween while toggling the collision object.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;
using String = LANRIVEX.Tables.String;

public class ArenaRankingComponent : GameObjectListComponentBase
{
	public enum eAnimation : int
    {
		OPEN = 0,
        CLOSE = 1,
    }

    private GameObject collision;

    private UILabel periodLabel;

    public Action PushClose;

    private UIButton CloseButton;

    private OwnArenaRankingDetail rankingDetail;

    private ArenaRankingScrollComponent scroll;

    private UIGrid grid;

    private UIScrollView scrollview;

    private UITabControl tabControl;

    public Action<eTab> PushTab;

    private GameObject scrollview_collision;

    private GameObject scrollview_bar;

    readonly int TAB_NUM = 3;

    /// <summary>
    /// Maps the index passed to a tab callback to its tab. Every index from 0 to TAB_NUM - 1 needs
    /// an entry, or the lookup throws KeyNotFoundException.
    /// </summary>
    Dictionary<int, eTab> TabItems = new Dictionary<int, eTab>
    {
        { 0, eTab.Near},
        { 1, eTab.Current},
        { 2, eTab.Previous}
    };

    /// <summary>
    /// Filled from the "tween0" and "tween1" children. Dictionary.Add throws if the same animation
    /// is registered twice.
    /// </summary>
    Dictionary<eAnimation, Art_UIPlayTweens> Tweens = new Dictionary<eAnimation, Art_UIPlayTweens>();

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Registers TAB_NUM buttons found as "button0", "button1" and "button2". Each callback turns
    /// its index into a tab through TabItems before calling OnPushTab.
    /// </summary>
    private void SetupTab(Art_GameObjectList objlist) {

        tabControl = new UITabControl();

        for (int i = 0; i < TAB_NUM; i++) {

            tabControl.AddTab(objlist.FindByName("button" + i), delegate (int index) {

                this.OnPushTab(this.TabItems[index]);
            });
        }
    }

    public eTab ActiveTab { get; private set; }

    /// <summary>
    /// ActiveTab is recorded only when a PushTab listener is attached, so without one a tab press
    /// changes nothing here.
    /// </summary>
    void OnPushTab(eTab tab) {

        if (PushTab != null) {
            ActiveTab = tab;
            PushTab (tab);
        }
    }
		
	/// <summary>
	/// Called for each named child. "list0" builds the own-ranking summary, "list1" supplies the
	/// period label and "list2" supplies the tab buttons.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj) {

        base.SetupByGameObjectData(obj);

        switch (obj.name)
        {
            case "text0":
                obj.obj.GetComponent<UILabel>().text = String.ConvertString(329081);
                break;
            case "list0":
                rankingDetail = new OwnArenaRankingDetail(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
				this.periodLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
                break;
            case "list2":
                SetupTab(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "scrollview":
                scrollview = obj.obj.GetComponent<UIScrollView>();
                break;
            case "scrollview_collision":
                scrollview_collision = obj.obj;
                break;
            case "scrollview_bar":
                scrollview_bar = obj.obj;
                break;
            case "scrollview_grid":
                grid = obj.obj.GetComponent<UIGrid>();
                break;
            case "button0":
                CloseButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(CloseButton.onClick, new EventDelegate.Callback(this.OnPushClose));
                break;
            case "tween0":
                Tweens.Add(eAnimation.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                Tweens [eAnimation.OPEN].AttachTweenObserver();
			    break;
            case "tween1":
                Tweens.Add(eAnimation.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                Tweens [eAnimation.CLOSE].AttachTweenObserver();
                break;
            case "collision":
                collision = obj.obj;
                break;
        }
	}

    /// <summary>
    /// Needs grid and scrollview to have been cached by SetupByGameObjectData already. The scroll
    /// component is added to this same GameObject.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        this.scroll = base.gameObject.AddComponent<ArenaRankingScrollComponent>();
        this.scroll.Initialize(this.grid, this.scrollview);
    }

    /// <summary>
    /// If the requested tween was never registered, the method returns at once and onComplete is
    /// never called. OPEN enables the collision object before its tween starts, while CLOSE
    /// disables it only in the completion callback.
    /// </summary>
    public void Play(eAnimation type, Action onComplete = null)
    {
        if (!Tweens.ContainsKey(type))
        {
            return;
        }

        if (type == eAnimation.OPEN)
        {
            collision.SetActive(true);
        }

        Tweens [type].Play(delegate {

            if (type == eAnimation.CLOSE) {
                collision.SetActive(false);
            }

            if (onComplete != null) {
                onComplete();
            }
        });
    }

    public void Setup(LANRIVEX.Controller.ArenaRankingData data)
    {
        this.rankingDetail.Setup(data.near);
        this.UpdateScrollList(data.near.StartAtNullable, data.near.EndAtNullable, data.near.Rankers);
    }
    /// <summary>
    /// The period label shows only when both timestamps are present, as start and end in yyyy/MM/dd
    /// HH:mm joined by "~". An empty ranker list hides the scroll collision and bar, clears the
    /// list and returns before the centring callback is assigned.
    /// </summary>
    public void UpdateScrollList(int? startat, int? endat, List<ArenaRateRanker> rankers)
    {
        if (startat != null && endat != null) {
			
            periodLabel.gameObject.SetActive(true);

            DateTime startDate;
            DateTime endDate;

            startDate = DateTimeExtensions.UnixTimeToDateTime((uint)startat);
            endDate = DateTimeExtensions.UnixTimeToDateTime((uint)endat);

            periodLabel.text = startDate.ToString("yyyy/MM/dd HH:mm") + "~" + endDate.ToString("yyyy/MM/dd HH:mm");
        } else {
            periodLabel.gameObject.SetActive(false);
        }

        if (rankers.Count <= 0)
        {
            scrollview_collision.SetActive(false);
            scrollview_bar.SetActive(false);
            this.scroll.UpdateObjectList(rankers);
            return;
        } else {
            scrollview_collision.SetActive(true);
            scrollview_bar.SetActive(true);
        }
        // 自分の位置を中央にもってくる
        this.scroll.OnComplete = () =>
        {
            if (this.ActiveTab == eTab.Near) {

                int total = rankers.Count;
                int ownRank = 0;

                // Looks the player up by friend code. If the player is missing or sits at index 0,
                // ownRank stays 0 and no scroll is applied.
                for (int i = 0; i < rankers.Count; ++i) {

                    if (rankers[i].FriendCode == G.UserInfo.FriendCode) {
                        ownRank = i;
                        break;
                    }
                }

                if (ownRank != 0) {

                    // Index divided by count gives a 0..1 position: index 10 of 50 rankers gives
                    // 0.2, which the clamp keeps in range.
                    float ownRankSize = (float)ownRank / total;

                    this.scroll.SetDragAmountCenter(0f, Mathf.Clamp(ownRankSize,0f,1f));
                }
            }
        };
        this.scroll.UpdateObjectList(rankers);
    }

    private void OnPushClose()
    {
        if(PushClose != null){
            PushClose();
        }
    }

    public enum eTab : byte
    {
        Near = 0,
        Current = 1,
        Previous = 2,
    }

    private class OwnArenaRankingDetail
    {
        private UISprite rankIcon;

        private UILabel rateLabel;

        private UILabel percentLabel;

        private UILabel countLabel;

        private GameObject rankingNode;

        private GameObject unrankNode;

        private UILabel rankingLabel;

        public OwnArenaRankingDetail(Art_GameObjectList objlist)
        {
            rankIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
            rateLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            percentLabel = objlist.FindByName("text2").GetComponent<UILabel>();
            countLabel = objlist.FindByName("text3").GetComponent<UILabel>();
            rankingNode = objlist.FindByName("list0");
            rankingLabel = objlist.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
            unrankNode = objlist.FindByName("node0");
        }


        public void Setup(RankingArenaRateNearRankersResponseData data)
        {
            // A missing ranking shows the unranked node instead of the rank number. The rank
            // number uses thousands separators, e.g. 12345 as "12,345".
            if (data.Own.RankingNullable == null)
            {
                rankingNode.SetActive(false);
                unrankNode.SetActive(true);
            }
            else
            {
                rankingNode.SetActive(true);
                unrankNode.SetActive(false);

                rankingLabel.text = data.Own.Ranking.ToString("#,0");
            }

            // The rank is padded to two digits, so rank 3 selects "ico_arena_rank_03". No rank
            // falls back to "ico_arena_rank_00", and no rate shows "0".
            rankIcon.spriteName = (data.Own.ArenaRankNullable != null) ? string.Format("ico_arena_rank_{0}", data.Own.ArenaRankNullable.Value.ToString("D2")) : string.Format("ico_arena_rank_{0}", "00");
            rateLabel.text = (data.Own.ArenaRateNullable != null) ? data.Own.ArenaRate.ToString("#,0") : "0";

            // Win rate and win count come from numeric string-table formats, and each falls back
            // to "-" when the history or its value is absent.
            if (data.ArenaHistory != null)
            {
                percentLabel.text = (data.ArenaHistory.WinningRate != null) ? String.Format(331701, data.ArenaHistory.WinningRate.Value) : "-";
                countLabel.text = (data.ArenaHistory.WinNullable != null) ? String.Format(331690, data.ArenaHistory.Win, data.ArenaHistory.TotalBattleCount) : "-";
            }
            else
            {
                percentLabel.text = "-";
                countLabel.text = "-";
            }
        }
    }
}
