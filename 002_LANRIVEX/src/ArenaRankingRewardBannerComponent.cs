/*
 * Fills one arena rank reward banner. SetupByGameObjectData caches the rank icon, the two rate
 * labels, two UIItemIcon wrappers and a highlight object, and Setup then writes one ArenaRankData
 * row into them. UIItemIcon draws a reward item's icon texture, rarity background and count.
 */
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using UnityEngine;

public class ArenaRankingRewardBannerComponent : GameObjectListComponentBase
{
    /// <summary>
    /// Wraps one item slot, and every setter goes through Setup. The None variants keep the item's
    /// icon and rarity frame but show "-" as the count.
    /// </summary>
    public class UIItemIcon
    {
        private UISprite bgSprite;

        private UITexture iconTexture;

        private UILabel countLabel;

        public UIItemIcon(Art_GameObjectList objList)
        {
            this.bgSprite = objList.FindByName("icon0").GetComponent<UISprite>();
            this.iconTexture = objList.FindByName("texture0").GetComponent<UITexture>();
            this.countLabel = objList.FindByName("text0").GetComponent<UILabel>();
        }

		public void SetStoneItem(ushort itemCount)
        {
			Setup (EtcItemData.Get(EtcItemData.Stone.IdForFree), itemCount);
		}

        public void SetArenaItem(ushort itemCount)
        {
			Setup (EtcItemData.Get(EtcItemData.StorePoint.IdForPvp), itemCount);
        }
			
		void Setup(EtcItemData item, ushort itemCount)
        {
			this.iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(item.Id);
			this.bgSprite.spriteName = SpriteNameFormat.GetEtcItemRarityIconName(item.rarity);
			// The count uses thousands separators, e.g. 1500 shows as "1,500".
			this.countLabel.text = itemCount.ToString("#,0");
		}

        public void SetStoneItemNone()
        {
			Setup (EtcItemData.Get(EtcItemData.Stone.IdForFree), 0);
			// Overwrites the "0" that Setup has just written.
			this.countLabel.text = "-";
        }

        public void SetArenaItemNone()
        {
			Setup (EtcItemData.Get(EtcItemData.StorePoint.IdForPvp), 0);
            this.countLabel.text = "-";
        }
    }

    private UISprite rankIconSprite;
    private UILabel rateLowerLabel;
    private UILabel rateUpperLabel;
    private UIItemIcon stoneItem;
    private UIItemIcon arenaItem;

    private GameObject twinkleObject;

    /// <summary>
    /// Loads the banner prefab from Resources on each access. The as-cast yields null if the asset
    /// is missing or is not a GameObject.
    /// </summary>
    public static GameObject GetPrefab
    {
        get
        {
            return Resources.Load("UI/Common/Component/pre_Grp_arenaRankRewardBanner") as GameObject;
        }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                this.rankIconSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "text0":
                this.rateLowerLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                this.rateUpperLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "list0":
                this.stoneItem = new UIItemIcon(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "list1":
                this.arenaItem = new UIItemIcon(obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "node0":
                this.twinkleObject = obj.obj;
                break;
        }
    }

    /// <summary>
    /// The rank id is padded to two digits for the sprite, so 7 gives "ico_arena_rank_07". The
    /// highlight object is active only on the banner whose rank equals the user's current arena
    /// rank.
    /// </summary>
    public void Setup(ArenaRankData data)
    {
        this.rankIconSprite.spriteName = string.Format("ico_arena_rank_{0}", data.rank_id.ToString("D2"));
        this.rateLowerLabel.text = data.rate_min.ToString("#,0");
        this.rateUpperLabel.text = data.GetUpperRate().ToString("#,0");
        this.stoneItem.SetStoneItem(data.stone_event_end);
        this.arenaItem.SetArenaItem(data.point_event_end);
        this.twinkleObject.SetActive(data.rank_id == G.UserInfo.ArenaRank);
    }
}
