/*
 * Wraps one GachaInfo master record together with the GachaGroup it belongs to. From these it
 * derives what the UI needs to decide whether the gacha can be drawn: the player's balance of the
 * consumed item, the price charged, and whether draws remain. CanDrawing combines IsEnable with a
 * comparison of DrawingPriceForAPI against ConsumeItemAvailability. The remaining getters forward
 * master or group fields unchanged.
 */
namespace LANRIVEX.Controller
{
    using LANRIVEX;
    using LANRIVEX.Api;
    using UnityEngine;

    public class GachaData
    {
        public GachaData(GachaInfo info, GachaGroup belongGroup)
        {
            this.Master = info;
            this.belongGroup = belongGroup;
        }

        public GachaInfo Master { get; private set; }

        private GachaGroup belongGroup { get; set; }

        public uint ConsumeItemAvailability
        {
            get
            {
                // Only stacked items have a countable balance. Anything else is logged as an error
                // and reported as a zero balance, which makes CanDrawing false unless the price is
                // also zero.
                if( this.Master.ConsumptionItem.IsStackedItem == false )
                {
                    TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
                    return 0;
                }

                uint value = 0;

                // The free stone id covers stones: charged-only gachas count just the charged
                // stones, and the others count the total stone count.
                if( this.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree )
                {
                    if( this.Master.ChargedOnly )
                    {
                        value = (uint)G.UserInfo.stone.GetChargedStone();
                    }
                    else
                    {
                        value = (uint)G.UserInfo.stone.GetTotalStone();
                    }
                }
                else
                {
                    // Other stacked items are counted from the stacked inventory by item id.
                    value = G.StackedItemInventory.GetCount((uint)this.Master.ConsumptionItem.Id);
                }

                return value;
            }
        }

        public bool IsEnable
        {
            get
            {
                // Unlimited gachas are always enabled; limited ones stay enabled while
                // RemainingCount is not zero.
                if( this.Master.LimitType == Constants.STORE_LIMIT_TYPE_UNLIMITED )
                {
                    return true;
                }

                return this.Master.RemainingCount != 0;
            }
        }

        public bool IsStoneGacha
        {
            get
            {
                if( this.Master.ConsumptionItem.IsStackedItem == false )
                {
                    TriLogger.LogE("Gacha ConsumeItem : do not support gacha other than a stacked item.");
                    return false;
                }

                // Both stone-type and ticket-type items count as stone gachas here.
                return EtcItemData.IsStoneType((uint)this.Master.ConsumptionItem.Id)
                    || EtcItemData.IsTicketType((uint)this.Master.ConsumptionItem.Id);
            }
        }

        public bool CanDrawing
        {
            get
            {
                // Compares the price the API would charge, discount included, with the
                // balance.
                return this.IsEnable && (this.DrawingPriceForAPI <= this.ConsumeItemAvailability);
            }
        }

        public string ConsumeItemIconName
        {
            get
            {
                if( this.Master.ConsumptionItem.IsStackedItem == false )
                {
                    return string.Empty;
                }

                return EtcItemData.UIIcon.ConsumeItemIconName((uint)this.Master.ConsumptionItem.Id);
            }
        }

        public uint DrawingPriceForAPI
        {
            get
            {
                // The discount applies only to gachas paid with the free stone id. For example, a
                // listed Count of 300 with DiscountState set and a ConsumptionAmount of 150
                // charges 150, while any other item is charged its listed Count.
                if( this.Master.ConsumptionItem.Id == EtcItemData.Stone.IdForFree )
                {
                    if( this.Master.DiscountState )
                    {
                        return (uint)this.Master.GachaDiscountLogic.ConsumptionAmount;
                    }
                    else
                    {
                        return (uint)this.Master.ConsumptionItem.Count;
                    }
                }
                else
                {
                    return (uint)this.Master.ConsumptionItem.Count;
                }
            }
        }

        public int GachaType
        {
            get
            {
                // Taken from the owning group, not from the master record.
                return this.belongGroup.GachaType;
            }
        }

        public bool ChargedOnly
        {
            get
            {
                return this.Master.ChargedOnly;
            }
        }

        public int LimitType
        {
            get
            {
                return this.Master.LimitType;
            }
        }

        public int? LimitCountNullable
        {
            get
            {
                return this.Master.LimitCountNullable;
            }
        }

        public int? RemainingCountNullable
        {
            get
            {
                return this.Master.RemainingCountNullable;
            }
        }

        public int? ResellAtNullable
        {
            get
            {
                return this.Master.ResellAtNullable;
            }
        }
    }
}
