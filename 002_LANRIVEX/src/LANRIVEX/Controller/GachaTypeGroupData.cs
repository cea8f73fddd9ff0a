/*
 * Presents one gacha group as a tab of IGachaViewData, turning its master records into the prices,
 * affordable counts, button locks, icons and schedule that the gacha screen shows. The nested
 * DataControl sorts the group's GachaInfo entries by ViewType into single, 10-draw and ticket
 * slots. It then decides which slot serves as Single (a drawable ticket wins over the plain
 * single) and which serves as Multiple (the 10-draw, else Single). Each getter recomputes from the
 * live balances in GachaData, so values follow the player's items. Setup must be called after
 * construction to load the tab and banner textures. DrawingSingle and DrawingMultiple pass the
 * chosen GachaData to the callbacks given to the constructor.
 */
namespace LANRIVEX.Controller
{
    using System.Collections.Generic;
    using LANRIVEX;
    using LANRIVEX.Api;
    using UnityEngine;

    public class GachaTypeGroupData : IGachaViewData
    {
        /// <summary>
        /// Lower bound used when MultipleFreeGachaCount clamps the number of draws bundled into one
        /// multiple draw.
        /// </summary>
        private static readonly uint MonolithMultipleUnderLimitCount = 2;

        public GachaTypeGroupData(GachaGroup groupData, System.Action<IGachaViewData> onSwitchTab, System.Action<GachaData> drawingStartSingle, System.Action<GachaData, byte> drawingStartMultiple)
        {
            // dataControl is created by its field initializer, which runs before this body, so it
            // can be filled here.
            this.dataControl.Setup(groupData);
            this.SwitchTab = onSwitchTab;
            this.StartDrawingSingle = drawingStartSingle;
            this.StartDrawingMultiple = drawingStartMultiple;
        }

        /// <summary>
        /// Holds the banner, and SetupItemIcon also shows it as the consume-item icon for
        /// non-ticket gachas; it stays null until Setup runs.
        /// </summary>
        public Texture DetailTexture { get; private set; }

        public Texture TabTexture { get; private set; }

        public string RecommendText { get; private set; }

        public System.Action<IGachaViewData> SwitchTab { get; private set; }

        private System.Action<GachaData> StartDrawingSingle { get; set; }

        private System.Action<GachaData, byte> StartDrawingMultiple { get; set; }

        private DataControl dataControl = new DataControl();

        /// <summary>
        /// Texture loading happens here rather than in the constructor; until this runs, TabTexture
        /// and DetailTexture are null.
        /// </summary>
        public void Setup()
        {
            this.SetupTextures();
        }

        public int GachaType
        {
            get
            {
                return this.dataControl.GroupData.GachaType;
            }
        }

        private void SetupTextures()
        {
            // Codes map to resource paths: for example, a TabCode of event01 loads
            // GachaIcons/Menus/event01, and a BannerCode of event01 loads
            // GachaIcons/Banners/event01.
            this.TabTexture = G.dataloadManager.LoadAsTexture(this.GetGachaTabTextureName(this.dataControl.GroupData.TabCode));
            this.DetailTexture = G.dataloadManager.LoadAsTexture(this.GetGachaBannerTextureName(this.dataControl.GroupData.BannerCode));
        }

        private string GetGachaTabTextureName(string tabName)
        {
            return string.Format("GachaIcons/Menus/{0}", tabName);
        }

        private string GetGachaBannerTextureName(string bannerName)
        {
            return string.Format("GachaIcons/Banners/{0}", bannerName);
        }

        private void SetupItemIcon(GachaData data, UISprite iconSprite, UITexture iconTexture, UISprite stoneTypeIconSprite)
        {
            // Tickets show their item sprite by name, and every other item shows the banner
            // texture in the texture slot; exactly one of the two objects is left active.
            bool checkTicket = EtcItemData.IsTicketType((uint)data.Master.ConsumptionItem.Id);
            iconSprite.gameObject.SetActive(checkTicket);
            iconTexture.gameObject.SetActive(!checkTicket);

			// The stone type marker ends up visible only for stone gachas that are charged-only.
			// The first SetActive hides it for non-stone gachas, and the second narrows it down to
			// ChargedOnly.
			if( stoneTypeIconSprite != null )
			{
				stoneTypeIconSprite.gameObject.SetActive(data.IsStoneGacha);
				if(data.IsStoneGacha)
				{
					stoneTypeIconSprite.gameObject.SetActive(data.Master.ChargedOnly);
				}
			}


            if( checkTicket )
            {
                iconSprite.spriteName = data.ConsumeItemIconName;
            }
            else
            {
                iconTexture.mainTexture = this.DetailTexture;
            }
        }

        public object GachaName
        {
            get
            {
                return "*** gacha name ***";
            }
        }

        public void SetupMultipleConsumeItemIcon(UISprite iconSprite, UITexture iconTexture, UISprite stoneTypeIconSprite)
        {
            this.SetupItemIcon(this.dataControl.Multiple, iconSprite, iconTexture, stoneTypeIconSprite);
        }

        /// <summary>
        /// Number of draws the multiple button stands for. Free-stone and 10-draw entries use the
        /// full GACHA_MULTIPLE_NUM; other entries use the clamped count from
        /// MultipleFreeGachaCount. Non-stacked items log an error and give 0.
        /// </summary>
        public uint MultipleDrawingCount
        {
            get
            {
                if(this.dataControl.Multiple.Master.ConsumptionItem.IsStackedItem == false )
                {
                    TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
                    return 0;
                }

                // 初期ガチャ
                if( this.dataControl.Multiple.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree )
                {
                    return Constants.GACHA_MULTIPLE_NUM;
                }

                if(this.dataControl.Multiple.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10)
                {
                    return Constants.GACHA_MULTIPLE_NUM;
                }

                return this.MultipleFreeGachaCount;
            }
        }

        private uint MultipleFreeGachaCount
        {
            get
            {
                // Per-unit draws the balance covers, clamped between
                // MonolithMultipleUnderLimitCount and GACHA_MULTIPLE_NUM. With a cap of 10 and a
                // Count of 5, a balance of 12 gives 2, a balance of 0 is raised to 2, and a
                // balance of 500 is cut to 10.
                uint clampOriginal = this.PureMultipleFreeGachaDrawingPossibilityCount;

                return (uint)Mathf.Clamp(
                    clampOriginal,
                    GachaTypeGroupData.MonolithMultipleUnderLimitCount,
                    Constants.GACHA_MULTIPLE_NUM
                );
            }
        }

        public uint MultipleDrawingPrice
        {
            get
            {
                // Free-stone multiple draws charge the discounted amount when a discount is
                // active, matching GachaData.DrawingPriceForAPI.
                if( this.dataControl.Multiple.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree )  // 初期ガチャ
                {
                    if( this.dataControl.Multiple.Master.DiscountState )
                    {
                        return (uint)this.dataControl.Multiple.Master.GachaDiscountLogic.ConsumptionAmount;
                    }
                    else
                    {
                        return (uint)this.dataControl.Multiple.Master.ConsumptionItem.Count;
                    }
                }

                // A 10-draw entry's Count is already the price of the whole bundle.
                if( (this.dataControl.Multiple != null) && (this.dataControl.Multiple.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10) )
                {
                    return (uint)this.dataControl.Multiple.Master.ConsumptionItem.Count;
                }

                // Otherwise Count is a per-draw price and is multiplied by the bundled draw count:
                // a Count of 5 with a balance of 12 bundles 2 draws for a price of 10.
                return (uint)(this.dataControl.Multiple.Master.ConsumptionItem.Count * this.MultipleFreeGachaCount);
            }
        }

        public uint MultipleDrawingDownPrice
        {
            get
            {
                // Amount saved by the discount, given only for discounted free-stone entries. A
                // Count of 3000 with a ConsumptionAmount of 1500 gives 1500; every other case
                // gives 0.
                if( this.dataControl.Multiple.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree  // 初期ガチャ
                    && this.dataControl.Multiple.Master.DiscountState )
                {
                    return (uint)(this.dataControl.Multiple.Master.ConsumptionItem.Count - this.dataControl.Multiple.Master.GachaDiscountLogic.ConsumptionAmount);
                }

                return 0;
            }
        }

        private uint DrawingPossibilityCount(GachaData data, uint drawingPrice)
        {
            // Integer division floors the count, and a limited gacha is further capped by its
            // RemainingCount. A balance of 1000 at a price of 300 gives 3, which drops to 1 if
            // only 1 draw remains.
            uint result = data.ConsumeItemAvailability / drawingPrice;

            if( data.Master.LimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED )
            {
                if( data.Master.RemainingCount < result )
                {
                    result = (uint)data.Master.RemainingCount;
                }
            }

            return result;
        }

        public uint MultipleDrawingPossibilityCount
        {
            get
            {
                // A zero price returns 0 before DrawingPossibilityCount would divide by it.
                if( this.MultipleDrawingPrice == 0 )
                {
                    return 0;
                }

                return this.DrawingPossibilityCount(this.dataControl.Multiple, this.MultipleDrawingPrice);
            }
        }

        /// <summary>
        /// 初期ガチャ
        /// </summary>
        private uint PureMultipleFreeGachaDrawingPossibilityCount
        {
            get
            {
                // Raw count of per-unit draws the balance covers, ignoring the discount, remaining
                // limits and the clamp; the multiple button lock reads this value directly.
                return (uint)(this.dataControl.Multiple.ConsumeItemAvailability / this.dataControl.Multiple.Master.ConsumptionItem.Count);
            }
        }

        public void SetupSingleConsumeItemIcon(UISprite iconSprite, UITexture iconTexture, UISprite stoneTypeIconSprite)
        {
            // With no single entry, the sprite slot shows the free stone icon and the texture slot
            // is hidden.
            if( this.dataControl.Single == null )
            {
                iconSprite.gameObject.SetActive(true);
                iconTexture.gameObject.SetActive(false);

                // データが有りえないので初期ガチャを入れる
                iconSprite.spriteName = EtcItemData.UIIcon.ConsumeItemIconName(EtcItemData.Stone.IdForFree);

				if( stoneTypeIconSprite != null )
				{
					stoneTypeIconSprite.gameObject.SetActive(false);
				}
            }
            else
            {
                this.SetupItemIcon(this.dataControl.Single, iconSprite, iconTexture, stoneTypeIconSprite);
            }
        }

        public uint SingleDrawingCount
        {
            get
            {
                return 1;
            }
        }

        public uint SingleDrawingPrice
        {
            get
            {
                if( this.dataControl.Single == null )
                {
                    return 0;
                }

                // Unlike the multiple price, the single price takes the discount for any consumed
                // item, not only the free stone.
                if( this.dataControl.Single.Master.DiscountState )
                {
                    return (uint)this.dataControl.Single.Master.GachaDiscountLogic.ConsumptionAmount;
                }

                return (uint)this.dataControl.Single.Master.ConsumptionItem.Count;
            }
        }

        public uint SingleDrawingDownPrice
        {
            get
            {
                if( this.dataControl.Single == null )
                {
                    return 0;
                }

                if( this.dataControl.Single.Master.DiscountState )
                {
                    // Saving from the discount: a Count of 300 with a ConsumptionAmount of 150
                    // gives 150.
                    return (uint)(this.dataControl.Single.Master.ConsumptionItem.Count - this.dataControl.Single.Master.GachaDiscountLogic.ConsumptionAmount);
                }

                return 0;
            }
        }

        public uint SingleDrawingPossibilityCount
        {
            get
            {
                if( this.dataControl.Single == null )
                {
                    return 0;
                }

                // Uses the discounted price, so an active discount can raise the count.
                return this.DrawingPossibilityCount(this.dataControl.Single, this.SingleDrawingPrice);
            }
        }

        public bool IsActiveAlert
        {
            get
            {
                // When a single slot exists, the alert follows it alone even if the multiple entry
                // is affordable. Single may be the ticket entry while a ticket draw is possible.
                if( this.dataControl.Single != null )
                {
                    return this.SingleDrawingPossibilityCount != 0;
                }

                return this.MultipleDrawingPossibilityCount != 0;
            }
        }

        public bool IsLockSingleButton
        {
            get
            {
                // Checks run in order. A missing entry, an expired schedule or an exhausted limit
                // locks the button. Stone gachas are then left unlocked whatever the balance, and
                // only other items lock when no draw is affordable.
                if( this.dataControl.Single == null )
                {
                    return true;
                }

                if( this.dataControl.InSession == false )
                {
                    return true;
                }

                if( this.dataControl.Single.IsEnable == false )
                {
                    return true;
                }

                if( this.dataControl.Single.IsStoneGacha )
                {
                    return false;
                }

                return this.SingleDrawingPossibilityCount == 0;
            }
        }

        public bool IsLockMultipleButton
        {
            get
            {
                // Same order as the single lock, with a different balance test at the end for
                // non-stone items.
                if( this.dataControl.InSession == false )
                {
                    return true;
                }

                if( (this.dataControl.Multiple == null) || (this.dataControl.Multiple.IsEnable == false) )
                {
                    return true;
                }

                if( this.dataControl.Multiple.IsStoneGacha )
                {
                    return false;
                }

                // A 10-draw entry unlocks with one affordable bundle; other multiple entries need
                // at least two per-unit draws, matching MonolithMultipleUnderLimitCount.
                if( (this.dataControl.Multiple != null) && (this.dataControl.Multiple.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10) )
                {
                    return this.PureMultipleFreeGachaDrawingPossibilityCount == 0;
                }

                return this.PureMultipleFreeGachaDrawingPossibilityCount <= 1;
            }
        }

        public bool IsStoneConsume
        {
            get
            {
                // These multiple-side getters read Multiple, which falls back to Single when the
                // group has no 10-draw entry.
                return this.dataControl.Multiple.IsStoneGacha;
            }
        }

        public string ConsumeItemIconName
        {
            get
            {
                return this.dataControl.Multiple.ConsumeItemIconName;
            }
        }

        public void SetupConsumeItemIcon(UISprite iconSprite, UITexture iconTexture)
        {
            this.SetupItemIcon(this.dataControl.Multiple, iconSprite, iconTexture, null);
        }

        public uint ConsumedItemAvailability
        {
            get
            {
                return this.dataControl.Multiple.ConsumeItemAvailability;
            }
        }

        public bool CanBuyComsumeItem
        {
            get
            {
                // Only stone-type items count as buyable here. Ticket items give false even though
                // IsStoneGacha treats them as stone gachas.
                return EtcItemData.IsStoneType(
                    (uint)this.dataControl.Multiple.Master.ConsumptionItem.Id
                );
            }
        }

        public bool ChargedOnly
        {
            get
            {
                return this.dataControl.Multiple.ChargedOnly;
            }
        }

        public int FirstOpenPagePriorityOrder
        {
            get
            {
                return this.dataControl.GroupData.FocusOrder;
            }
        }

        public bool IsEnable
        {
            get
            {
                // Depends only on the schedule window; limits and balance do not disable the tab.
                return this.dataControl.InSession;
            }
        }

        public bool ScheduleHasValue
        {
            get
            {
                // Both ends are required. A group with only one end set counts as unscheduled here
                // and in InSession.
                return (this.dataControl.GroupData.StartAtNullable != null) &&
                     (this.dataControl.GroupData.EndAtNullable != null);
            }
        }

        public int ScheduleStartAt
        {
            get
            {
                // A missing end is reported as 0.
                if( this.dataControl.GroupData.StartAtNullable != null )
                {
                    return this.dataControl.GroupData.StartAtNullable.Value;
                }

                return 0;
            }
        }

        public int ScheduleEndAt
        {
            get 
            {
                if( this.dataControl.GroupData.EndAtNullable != null )
                {
                    return this.dataControl.GroupData.EndAtNullable.Value;
                }

                return 0;
            }
        }

        public void DrawingSingle()
        {
            // Does nothing when there is no single entry.
            if( this.dataControl.Single != null )
            {
                this.StartDrawingSingle(this.dataControl.Single);
            }
        }

        public void DrawingMultiple()
        {
            byte drawingTimes = 0;

            // drawingTimes is one bundle for a 10-draw entry. Otherwise it is the clamped per-unit
            // draw count, for example 2 for a balance of 12 at a Count of 5.
            if( this.dataControl.Multiple.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10 )
            {
                // 10連はそのまま送る
                drawingTimes = 1;
            }
            else
            {
                // 無限ガチャは回数のチャージ状態に
                drawingTimes = (byte)this.MultipleFreeGachaCount;
            }

            this.StartDrawingMultiple(this.dataControl.Multiple, drawingTimes);
        }

        public int MultipleLimitType
        {
            get
            {
                return this.dataControl.Multiple.LimitType;
            }
        }

        public int? MultipleLimitCount
        {
            get
            {
                return this.dataControl.Multiple.LimitCountNullable;
            }
        }

        public int? MultipleRemainingCount
        {
            get
            {
                return this.dataControl.Multiple.RemainingCountNullable;
            }
        }

        public int? MultipleResellAt
        {
            get
            {
                return this.dataControl.Multiple.ResellAtNullable;
            }
        }

        public int SingleLimitType
        {
            get
            {
                // Without a single entry, the tab reports an unlimited limit type and null counts.
                if( this.dataControl.Single != null )
                {
                    return this.dataControl.Single.LimitType;
                }

                return Constants.STORE_LIMIT_TYPE_UNLIMITED;
            }
        }

        public int? SingleLimitCount
        {
            get
            {
                if( this.dataControl.Single != null )
                {
                    return this.dataControl.Single.LimitCountNullable;
                }

                return null;
            }
        }

        public int? SingleRemainingCount
        {
            get
            {
                if( this.dataControl.Single != null )
                {
                    return this.dataControl.Single.RemainingCountNullable;
                }

                return null;
            }
        }

        public int? SingleResellAt
        {
            get
            {
                if( this.dataControl.Single != null )
                {
                    return this.dataControl.Single.ResellAtNullable;
                }

                return null;
            }
        }

        public bool IsSingleDiscountActive
        {
            get
            {
                // Short-circuits, so a missing single entry reads as no discount.
                return (this.dataControl.Single != null)
                    && this.dataControl.Single.Master.DiscountState;
            }
        }

        public bool IsMultipleDiscountActive
        {
            get
            {
                return this.dataControl.Multiple.Master.DiscountState;
            }
        }

        public GachaDiscountLogic SingleDiscountLogic
        {
            get
            {
                if( this.dataControl.Single != null )
                {
                    return this.dataControl.Single.Master.GachaDiscountLogic;
                }

                return null;
            }
        }

        public GachaDiscountLogic MultipleDiscountLogic
        {
            get
            {
                return this.dataControl.Multiple.Master.GachaDiscountLogic;
            }
        }

        public List<GachaInfo> MasterGachaInfos
        {
            get
            {
                return this.dataControl.MasterGachaInfos;
            }
        }

        /// <summary>
        /// Holds at most one GachaData per supported ViewType and chooses which one serves each
        /// button.
        /// </summary>
        private class DataControl
        {
            private GachaData realSingle =  null;
            private GachaData realMultiple = null;
            private GachaData realTicket = null;

            public GachaGroup GroupData { get; private set; }

            public void Setup(GachaGroup groupData)
            {
                this.GroupData = groupData;

                // Each GachaInfo becomes its own GachaData, all sharing the same group.
                foreach( var info in groupData.GachaInfo )
                {
                    this.AddData(
                        new GachaData(info, groupData)
                    );
                }
            }

            public void AddData(GachaData data)
            {
                // A second entry of the same ViewType is logged and then replaces the first, so
                // the last one in GachaInfo wins. Unsupported view types are logged and dropped.
                if( data.Master.ViewType == Constants.GACHA_VIEW_TYPE_SINGLE )
                {
                    if( this.realSingle != null )
                    {
                        TriLogger.LogE("Gacha duplicate view type : Id(" + data.Master.Id + ") type(" + data.Master.ViewType + ")");
                    }

                    this.realSingle = data;
                }
                else if( data.Master.ViewType == Constants.GACHA_VIEW_TYPE_MULTIPLE10 )
                {
                    if( this.realMultiple != null )
                    {
                        TriLogger.LogE("Gacha duplicate view type : Id(" + data.Master.Id + ") type(" + data.Master.ViewType + ")");
                    }

                    this.realMultiple = data;
                }
                else if( data.Master.ViewType == Constants.GACHA_VIEW_TYPE_TICKET )
                {
                    if( this.realTicket != null )
                    {
                        TriLogger.LogE("Gacha duplicate view type : Id(" + data.Master.Id + ") type(" + data.Master.ViewType + ")");
                    }

                    this.realTicket = data;
                }
                else
                {
                    TriLogger.LogE("Gacha ViewType unsupported : " + data.Master.ViewType);
                }
            }

            public GachaData Single
            {
                get
                {
                    // Evaluated on every read. The ticket entry takes over the single slot only
                    // while CanDrawing holds for it, and the plain single returns once tickets run
                    // out.
                    if( (this.realTicket != null) && this.realTicket.CanDrawing )
                    {
                        return this.realTicket;
                    }

                    return this.realSingle;
                }
            }

            public GachaData Multiple
            {
                get
                {
                    // Falls back to Single, so this is null only when there is no 10-draw entry
                    // and Single is also null.
                    if( this.realMultiple != null )
                    {
                        return this.realMultiple;
                    }

                    return this.Single;
                }
            }

            public GachaData Deputy
            {
                get
                {
                    // Preference order is plain single, then 10-draw, then ticket, without the
                    // CanDrawing check that Single uses.
                    if( this.realSingle != null )
                    {
                        return this.realSingle;
                    }
                    else if( this.realMultiple != null )
                    {
                        return this.realMultiple;
                    }
                    else
                    {
                        return this.realTicket;
                    }
                }
            }

            public bool InSession
            {
                get
                {
                    // Only a group with both StartAtNullable and EndAtNullable set is
                    // time-limited; any other group is always in session.
                    if( (this.GroupData.StartAtNullable != null) &&
                        (this.GroupData.EndAtNullable != null) )
                    {
                        int now = (int)G.gameDateTime.Now.DateTimeToUnixTime();

                        // The window is half-open in unix time. With StartAt 1000 and EndAt 2000,
                        // now values from 1000 through 1999 are in session and 2000 is not.
                        if( (this.GroupData.StartAt <= now) && (now < this.GroupData.EndAt) )
                        {
                        }
                        else
                        {
                            return (false);
                        }
                    }
                    return true;
                }
            }

            public bool ScheduleHasValue
            {
                get
                {
                    return (this.GroupData.StartAtNullable != null) &&
                         (this.GroupData.EndAtNullable != null);
                }
            }

            public int ScheduleStartAt
            {
                get
                {
                    if( this.GroupData.StartAtNullable != null )
                    {
                        return this.GroupData.StartAtNullable.Value;
                    }
                    return 0;
                }
            }

            public int ScheduleEndAt
            {
                get 
                {
                    if( this.GroupData.EndAtNullable != null )
                    {
                        return this.GroupData.EndAtNullable.Value;
                    }
                    return 0;
                }
            }

            public List<GachaInfo> MasterGachaInfos
            {
                get
                {
                    // A new list is built on each read from the raw slots, in single, 10-draw,
                    // ticket order, regardless of which entry Single or Multiple would pick.
                    List<GachaInfo> masterGachaInfoList = new List<GachaInfo>();

                    if( this.realSingle != null )
                    {
                        masterGachaInfoList.Add(this.realSingle.Master);
                    }

                    if( this.realMultiple != null )
                    {
                        masterGachaInfoList.Add(this.realMultiple.Master);
                    }

                    if( this.realTicket != null )
                    {
                        masterGachaInfoList.Add(this.realTicket.Master);
                    }

                    return masterGachaInfoList;
                }
            }
        }
    }
}
