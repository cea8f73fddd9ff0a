/*
 * Turns server store entries into one read-only model for the store screen: either an
 * exchange-store lineup paid with a stacked currency item, or a product bought at a price. Each
 * constructor copies the entry's fields, maps the optional ribbon, end and resale values to
 * booleans or nullable DateTimes, and fills PackageItems so that its first entry is always the one
 * SingleItem returns. PackageItem sorts each server item into a regular item, a stacked item or a
 * jewel, and records its counts and distribution days. IsSoldOut, IsResaleInformation and
 * IsAlertTarget then derive display state from the copied fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;

namespace LANRIVEX.Task
{
    public class StoreItemData
    {
        /// <summary>
        /// At most one of Item, Stack or Jewel is set by a constructor; if the server item matches
        /// none of its type flags, all three stay null and the counts stay zero.
        /// </summary>
        public class PackageItem
        {
            public ItemInfo Item { get; private set; }
            public StackedItemInfo Stack { get; private set; }
            public JewelInfo Jewel { get; private set; }

            /// <summary>
            /// BasicCount is the normal amount and BonusCount the extra amount; DevideDays comes
            /// from a bonus item's DistributionTimes and is 0 for other sources.
            /// </summary>
            public uint BasicCount { get; private set; }
            public uint BonusCount { get; private set; }
            public uint DevideDays { get; private set; }

            /// <summary>
            /// The type flags are checked in order (item, then stacked, then jewel), so the first
            /// matching flag decides the kind; DevideDays is always 0 here.
            /// </summary>
            public PackageItem(MasterAbstractItem itemFromSV)
            {
                if (itemFromSV.IsItem)
                {
                    SetupForItem((uint)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
                else if (itemFromSV.IsStackedItem)
                {
                    SetupForStack((uint)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
                else if (itemFromSV.IsJewelItem)
                {
                    SetupForJewel((ushort)itemFromSV.Id, (uint)itemFromSV.Count, 0);
                }
            }

            public PackageItem(BonusItem itemFromSV)
            {
                if (itemFromSV.IsItem)
                {
                    SetupForItem((uint)itemFromSV.Id, (uint)itemFromSV.Count, (uint)itemFromSV.DistributionTimes);
                }
                else if (itemFromSV.IsStackedItem)
                {
                    // Stone-type stacks from bonus items put their count into BonusCount with
                    // BasicCount 0, unlike other stacks, which use BasicCount.
                    if (EtcItemData.IsStoneType((uint)itemFromSV.Id))
                    {
                        SetupForPackageStone((uint)itemFromSV.Id, (uint)itemFromSV.Count, (uint)itemFromSV.DistributionTimes);
                    }
                    else
                    {
                        SetupForStack((uint)itemFromSV.Id, (uint)itemFromSV.Count, (uint)itemFromSV.DistributionTimes);
                    }
                }
                else if (itemFromSV.IsJewelItem)
                {
                    SetupForJewel((ushort)itemFromSV.Id, (uint)itemFromSV.Count, (uint)itemFromSV.DistributionTimes);
                }
            }

            /// <summary>
            /// Represents a product's charged and free stone amounts as one stack keyed to the free
            /// stone id; for example Charged 100 and Free 20 give BasicCount 100 and BonusCount 20.
            /// </summary>
            public PackageItem(uint chargedStone, uint freeStone)
            {
                Stack = new StackedItemInfo(EtcItemData.Stone.IdForFree, 0);
                BasicCount = chargedStone;
                BonusCount = freeStone;
            }

            public void SetupForItem(uint id, uint basicCount, uint devideDays)
            {
                Item = new ItemInfo(id);
                SetItemCount(basicCount, devideDays);
            }

            public void SetupForStack(uint id, uint basicCount, uint devideDays)
            {
                Stack = new StackedItemInfo(id, 0);
                SetItemCount(basicCount, devideDays);
            }

            public void SetupForPackageStone(uint id, uint bonusCount, uint devideDays)
            {
                Stack = new StackedItemInfo(id, 0);
                BasicCount = 0;
                BonusCount = bonusCount;
                DevideDays = devideDays;
            }

            public void SetupForJewel(ushort id, uint basicCount, uint devideDays)
            {
                Jewel = new JewelInfo(0, id, 1, 0);
                SetItemCount(basicCount, devideDays);
            }

            /// <summary>
            /// Shared by the item, stack and jewel setups; SetupForPackageStone writes BonusCount
            /// directly instead.
            /// </summary>
            private void SetItemCount(uint basicCount, uint devideDays)
            {
                BasicCount = basicCount;
                DevideDays = devideDays;
            }
        }

        public StoreItemData(ExchangeStoreLineup exchangeItem)
        {
            // This only logs; construction continues and the currency id and count are still read
            // below.
            if (!exchangeItem.CurrencyItem.IsStackedItem)
            {
                TriLogger.LogE("Store CurrencyItem type : do not cope other than a stacked item");
            }
            Name = exchangeItem.Item.ItemName;
            IsPackage = false;
            HeadLineText = exchangeItem.Headline;
            DescriptionText = string.Empty;
            ConsumeItemId = (uint)exchangeItem.CurrencyItem.Id;
            Price = (uint)exchangeItem.CurrencyItem.Count;
            // Ribbon is compared only when RibbonNullable is present, so a missing ribbon makes
            // the entry neither new nor hot.
            IsNew = ((exchangeItem.RibbonNullable == null) ? false : (exchangeItem.Ribbon == Constants.STORE_RIBBON_NEW_RIBBON));
            IsHot = ((exchangeItem.RibbonNullable == null) ? false : (exchangeItem.Ribbon == Constants.STORE_RIBBON_HOT_RIBBON));
            BuyLimit = (uint)exchangeItem.LimitCount;
            // A missing end time stays null instead of converting a default Unix value; the resale
            // time below follows the same rule.
            EndOfSaleTime = ((exchangeItem.EndAtNullable == null) ? default(DateTime?) : exchangeItem.EndAt.UnixTimeToDateTime());
            BuyLimitType = exchangeItem.LimitType;
            ResaleTime = ((exchangeItem.ResellAtNullable == null) ? default(DateTime?) : exchangeItem.ResellAt.UnixTimeToDateTime());
            RestCount = (uint)exchangeItem.RemainingCount;
            // Exchange entries carry no bonus items, so PackageItems holds only the exchanged
            // item.
            BonusCount = 0;
            OrderNumber = exchangeItem.OrderNumber;
            PackageItems = new List<PackageItem>();
            PackageItems.Add(new PackageItem(exchangeItem.Item));
            UpdateAt = exchangeItem.UpdatedAt;
            MasterExchangeItem = exchangeItem;
        }

        public StoreItemData(Product productItem)
        {
            Name = productItem.Name;
            // Only the limited and with-bonus categories count as packages.
            IsPackage = IsPackagedItemType(productItem.StoreCategory);
            HeadLineText = productItem.Headline;
            DescriptionText = productItem.Description;
            // Products have no consume item; Price holds the product's own price.
            ConsumeItemId = 0;
            Price = (uint)productItem.Price;
            IsNew = ((productItem.RibbonNullable == null) ? false : (productItem.Ribbon == Constants.STORE_RIBBON_NEW_RIBBON));
            IsHot = ((productItem.RibbonNullable == null) ? false : (productItem.Ribbon == Constants.STORE_RIBBON_HOT_RIBBON));
            BuyLimit = (uint)productItem.LimitCount;
            EndOfSaleTime = ((productItem.EndAtNullable == null) ? default(DateTime?) : productItem.EndAt.UnixTimeToDateTime());
            BuyLimitType = productItem.LimitType;
            ResaleTime = ((productItem.ResellAtNullable == null) ? default(DateTime?) : productItem.ResellAt.UnixTimeToDateTime());
            RestCount = (uint)productItem.RemainingCount;
            // BonusCount counts every bonus item even when IsPackage is false, while they are
            // added to PackageItems only for packages; three bonus items in a plain category give
            // BonusCount 3 but a single PackageItems entry.
            BonusCount = (uint)productItem.BonusItems.Count;
            OrderNumber = productItem.OrderNumber;
            PackageItems = new List<PackageItem>();
            PackageItems.Add(new PackageItem((uint)productItem.Charged, (uint)productItem.Free));
            if (IsPackage)
            {
                foreach (var item in productItem.BonusItems)
                {
                    PackageItems.Add(new PackageItem(item));
                }
            }
            UpdateAt = productItem.UpdatedAt;
            MasterProductItem = productItem;
        }

        public string Name { get; private set; }
        public bool IsPackage { get; private set; }
        public string HeadLineText { get; private set; }
        public string DescriptionText { get; private set; }
        public uint ConsumeItemId { get; private set; }
        public uint Price { get; private set; }
        public bool IsNew { get; private set; }
        public bool IsHot { get; private set; }
        public uint BuyLimit { get; private set; }
        public int BuyLimitType { get; private set; }
        public DateTime? EndOfSaleTime { get; private set; }
        public uint RestCount { get; private set; }
        public uint BonusCount { get; private set; }
        public int OrderNumber { get; private set; }
        /// <summary>
        /// An unlimited entry is never sold out; a limited one is sold out once RestCount reaches
        /// 0.
        /// </summary>
        public bool IsSoldOut { get { return (BuyLimitType != Constants.STORE_LIMIT_TYPE_UNLIMITED && RestCount == 0); } }
        /// <summary>
        /// True only when the entry is sold out and a resale time exists.
        /// </summary>
        public bool IsResaleInformation { get { return (IsSoldOut && ResaleTime != null); } }
        public DateTime? ResaleTime { get; private set; }
        public List<PackageItem> PackageItems { get; private set; }
        /// <summary>
        /// Both constructors add an entry before anything else, so index 0 is the exchanged item or
        /// the stone entry.
        /// </summary>
        public PackageItem SingleItem { get { return PackageItems[0]; } }
        public int UpdateAt { get; private set; }
        public ExchangeStoreLineup MasterExchangeItem { get; private set; }
        public Product MasterProductItem { get; private set; }

        private static bool IsPackagedItemType(int productType)
        {
            return (productType == Constants.STORE_STORE_CATEGORY_LIMITED
                || productType == Constants.STORE_STORE_CATEGORY_WITH_BONUS);
        }

        /// <summary>
        /// Only entries with a new or hot ribbon can raise an alert, and only when they were
        /// updated after the given read time; lastReadTime 100 with UpdateAt 150 gives true, while
        /// equal values give false.
        /// </summary>
        public bool IsAlertTarget(int lastReadTime)
        {
            if (!IsNew && !IsHot) { return false; }
            return lastReadTime < UpdateAt;
        }
    }
}
