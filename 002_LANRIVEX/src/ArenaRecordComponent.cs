/*
 * Runs the arena record panel. SetupByGameObjectData caches labels, three UIRanking history
 * blocks, the MVP and player summaries, the buttons and the open and close tweens.
 * InitializeAfterSetupGameObjectList then builds one honor-count icon per rank from
 * ArenaRankData.PickupUpperRankList. Setup, which needs those icons to exist already, fills every
 * block from an ArenaRecord and an ArenaTotalMvp. Open and Close toggle the collision object and
 * play the tweens, and button presses are forwarded through OnPushClose and OnOpenRankReward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;
using String = LANRIVEX.Tables.String;

public class ArenaRecordComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Honor-count icons keyed by arena rank, one per entry of showArenaRanks, so Setup can index
    /// it with those same keys.
    /// </summary>
    private Dictionary<int, UIRecord> recordItemList = new Dictionary<int, UIRecord>();

    private UIRanking rankingNow;

    private UIRanking rankingPast;

    private UIRanking rankingRecordHigh;

    private UIScrollView scrollView;

    private GameObject recodeLegendRoot;

    private UIGrid lineGrid;

    private GameObject uiCollision;

    private PlayerDetail playerDetail;

    private UIMvp mvp;

    /// <summary>
    /// Filled from "tween0" and "tween1". Open and Close index it directly, so a missing tween
    /// throws KeyNotFoundException.
    /// </summary>
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    public Action OnPushClose;

    public Action OnOpenRankReward;

    /// <summary>
    /// The ranks whose honor counts are shown, in the order PickupUpperRankList returns them.
    /// </summary>
    private List<byte> showArenaRanks = new List<byte>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "text0":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = String.ConvertString(331691);
                break;
            }
            case "text1":
            {
                UILabel label = obj.obj.GetComponent<UILabel>();
                label.text = String.ConvertString(331692);
                break;
            }
            case "list0":
                this.rankingNow = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                this.rankingPast = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list2":
                this.rankingRecordHigh = new UIRanking(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list3":
                this.mvp = new UIMvp(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list4":
                this.playerDetail = new PlayerDetail(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "scrollview":
                this.scrollView = obj.obj.GetComponent<UIScrollView>();
                break;
            case "grid1":
                this.lineGrid = obj.obj.GetComponent<UIGrid>();
                break;
            case "button0":
            {
                UIButton button = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.PushClose));
                    button.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            }
            case "button1":
            {
                UIButton button = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button.onClick, new EventDelegate.Callback(this.PushRankReward));
                break;
            }
            case "tween0":
				this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
            case "tween1":
				this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
            case "collision":
                uiCollision = obj.obj;
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        GameObject prefab = Resources.Load("UI/Common/Component/pre_Grp_arenaRankIconCount") as GameObject;
        GameObject gameObject = CurrentGameObjectList.FindByName("pos0");
        UIGrid component = CurrentGameObjectList.FindByName("grid0").GetComponent<UIGrid>();

        // Both parents are emptied first, so the icons built below end up as their only children.
        gameObject.DestroyAllChildren();
        component.gameObject.DestroyAllChildren();

        // The list must hold at least one rank, because the first entry is read unconditionally. A
        // repeated rank would make Dictionary.Add throw.
        showArenaRanks = ArenaRankData.PickupUpperRankList (ArenaUIUtil.MaxRankingHonor);

        // The first rank gets its own slot under "pos0" and the rest go into the "grid0" grid. For
        // ranks [9, 8, 7], one icon sits at pos0 and two sit in the grid.
        this.recordItemList.Add(showArenaRanks [0], UIRecord.AttachRecord(showArenaRanks[0], prefab, gameObject.transform));
        for (int i = 1; i < showArenaRanks.Count; i++)
        {
            this.recordItemList.Add(showArenaRanks [i], UIRecord.AttachRecord(showArenaRanks [i], prefab, component.transform));
        }
        StartCoroutine(reposition(component));
    }

    /// <summary>
    /// Waits one frame before Reposition, so the grid lays out after this frame's changes to its
    /// children.
    /// </summary>
    private IEnumerator reposition(UIGrid normalRecordGrid) {
        yield return null;
        normalRecordGrid.Reposition();
    }

    /// <summary>
    /// Ranks missing from RankingHonorCount show 0. With counts {5: 2}, rank 5 shows "2" and every
    /// other listed rank shows "0".
    /// </summary>
    public void Setup(ArenaRecord arenaRecordData, ArenaTotalMvp mvpData)
    {
        this.playerDetail.Setup();
        this.rankingNow.Setup(arenaRecordData.ActiveHistory);
        this.rankingPast.Setup(arenaRecordData.LastHistory);
        this.rankingRecordHigh.Setup(arenaRecordData.HiestHistory);
        this.mvp.Setup(mvpData);
        for (int i = 0; i < showArenaRanks.Count; i++)
        {
            byte key = showArenaRanks[i];
            if (arenaRecordData.RankingHonorCount.ContainsKey(key))
            {
                this.recordItemList[key].Setup(arenaRecordData.RankingHonorCount[key]);
            }
            else
            {
                this.recordItemList[key].Setup(0);
            }
        }
    }

    public void Open()
    {
        uiCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play ();
    }

    /// <summary>
    /// The collision object is turned off before the close tween starts, whereas Open turns it on
    /// before its tween. onTweenEnd goes to the close tween's Play.
    /// </summary>
    public void Close(Action onTweenEnd)
    {
        uiCollision.SetActive(false);
        anim[eANIMATION.CLOSE].Play (onTweenEnd);
    }

    /// <summary>
    /// The sound effect plays even when no OnOpenRankReward listener is attached.
    /// </summary>
    private void PushRankReward()
    {
        G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
        if (this.OnOpenRankReward != null)
        {
            this.OnOpenRankReward();
        }
    }

    private void PushClose()
    {
        if (this.OnPushClose != null)
        {
            this.OnPushClose();
        }
    }

    /// <summary>
    /// Player summary built from global user info rather than from the record data passed to Setup.
    /// </summary>
    private class PlayerDetail
    {
        private UILabel usernameLabel;

        private UILabel totalpowerLabel;

        private UISprite hairSprite;

        private UISprite faceSprite;

        public PlayerDetail(Art_GameObjectList objlist)
        {
            this.usernameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            this.totalpowerLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            this.hairSprite = objlist.FindByName("icon0").GetComponent<UISprite>();
            this.faceSprite = objlist.FindByName("icon1").GetComponent<UISprite>();
        }
        public void Setup()
        {
            this.usernameLabel.text = G.UserInfo.username;
            this.totalpowerLabel.text = G.UserInfo.CalculateTotalBattlePower().ToString("#,0");
            // The leader's hair and face come from the cached character whose class code equals
            // the user's leader job code.
            LANRIVEX.Units.PlayerModel playerModel = G.cachedObjectManager.MyCharacters.Find((LANRIVEX.Units.PlayerModel tmp) => tmp.Param.ClassCode == G.UserInfo.leaderJobCode);
            this.hairSprite.spriteName = FaceIconComponent.GetHairSpriteName(playerModel.HairId);
            this.faceSprite.spriteName = FaceIconComponent.GetFaceSpriteName(playerModel.FaceId);
        }
    }

    /// <summary>
    /// One history block. Setup shows the rank icon only for a history that exists and is assisted;
    /// otherwise it shows the unranked node and dashes.
    /// </summary>
    private class UIRanking
    {
        private UISprite rankIconSprite;

        private UILabel rankingLabel;

        private UILabel arenaRateLabel;

        private UILabel winningRateLabel;

        private UILabel winningCountLabel;

        private GameObject rankingNode;

        private GameObject unrankNode;

        public UIRanking(Art_GameObjectList objList)
        {
            this.rankIconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            this.arenaRateLabel = objList.FindByName("text1").GetComponent<UILabel>();
            this.winningRateLabel = objList.FindByName("text2").GetComponent<UILabel>();
            this.winningCountLabel = objList.FindByName("text3").GetComponent<UILabel>();
            this.rankingLabel = objList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
            this.rankingNode = objList.FindByName("list0");
            this.unrankNode = objList.FindByName("node0");
        }

        public void Setup(int rank, uint ranking, uint arenaRate, int win, int lose)
        {
        }

        public void Setup(LANRIVEX.Api.ArenaHistory history)
        {
            bool assisted = history != null && history.IsAssisted;
            this.rankIconSprite.gameObject.SetActive(assisted);
            if (assisted)
            {
                this.rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", history.Rank.ToString("D2"));
                this.rankingNode.SetActive(true);
                this.unrankNode.SetActive(false);
                this.rankingLabel.text = history.Ranking.ToString("#,0");
                this.arenaRateLabel.text = history.Rate.ToString("#,0");
                // Win rate and win count use numeric string-table formats, while ranking and rate
                // use thousands separators, e.g. 1234 as "1,234".
                this.winningRateLabel.text = String.Format(331701u, history.WinningRate.Value);
                this.winningCountLabel.text = String.Format(331690u, history.Win, history.TotalBattleCount);
            }
            else
            {
                // The sprite is reset to rank 00 even though the icon was hidden above. The win
                // count still goes through the same format, with zeros.
                this.rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", "00");
                this.rankingNode.SetActive(false);
                this.unrankNode.SetActive(true);
                this.rankingLabel.text = "-";
                this.arenaRateLabel.text = "-";
                this.winningRateLabel.text = "-";
                this.winningCountLabel.text = String.Format(331690u, 0, 0);
            }
        }
    }

    /// <summary>
    /// One honor-count icon. The constructor is private, so instances come only from AttachRecord,
    /// which instantiates the prefab under the given parent and sets the rank sprite.
    /// </summary>
    private class UIRecord
    {
        private GameObject gameObject;

        private UISprite rankIconSprite;

        private UILabel countLabel;

        private UIRecord(Art_GameObjectList objList)
        {
            this.gameObject = objList.gameObject;
            this.rankIconSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            this.countLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

        public static UIRecord AttachRecord(byte rank, GameObject recordPrefab, Transform parent)
        {
            var instance = UnityEngine.Object.Instantiate(recordPrefab);
            instance.transform.SetParentAndReset(parent);

            UIRecord record = new UIRecord(instance.GetComponent<Art_GameObjectList>());
            record.SetIcon(rank);
            return record;
        }

        private void SetIcon(byte rank)
        {
            // Rank 12 selects "ico_arena_rank_12", and single digits get a leading zero.
            this.rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
        }

        /// <summary>
        /// Plain ToString, so counts have no thousands separator, unlike the other labels.
        /// </summary>
        public void Setup(int count)
        {
            this.countLabel.text = count.ToString();
        }
    }

    /// <summary>
    /// Shows MVP totals with thousands separators, and the title text comes from the string table.
    /// </summary>
    private class UIMvp
    {
        private UILabel kosLabel;

        private UILabel guardLabel;

        private UILabel damageLabel;

        private UILabel healLabel;

        private UILabel titleLabel;

        public UIMvp(Art_GameObjectList objlist)
        {
            kosLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            guardLabel = objlist.FindByName("text1").GetComponent<UILabel>();
            damageLabel = objlist.FindByName("text2").GetComponent<UILabel>();
            healLabel = objlist.FindByName("text3").GetComponent<UILabel>();
            titleLabel = objlist.FindByName("text4").GetComponent<UILabel>();
        }

        public void Setup(ArenaTotalMvp mvp)
        {
            kosLabel.text = mvp.Crush.ToString("#,0");
            guardLabel.text = mvp.Guard.ToString("#,0");
            damageLabel.text = mvp.Damage.ToString("#,0");
            healLabel.text = mvp.Recovery.ToString("#,0");
            titleLabel.text = String.ConvertString (331696);
        }
    }

    private enum eANIMATION : byte
    {
        OPEN,
        CLOSE,
    }
}
