/*
 * Request body for "product/list": a store type plus an optional store category.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using LANRIVEX;
    using System;
    using System.Security;

    [Serializable]
    public class ProductListRequest
    {
        // Properties
        [SerializeInfo("store_type", false)]
        public Store.StoreType StoreType { get; set; }

        [SerializeInfo("store_category", false)]
        public int? StoreCategoryNullable { get; set; }

        /// <summary>
        /// Non-null view of StoreCategoryNullable with no key of its own. Null gives 0 and 3 gives
        /// 3, so an unset category reads the same as an explicit 0.
        /// </summary>
        public int StoreCategory
        {
            get
            {
                int? storeCategoryNullable = this.StoreCategoryNullable;
                if (!storeCategoryNullable.HasValue)
                {
                    return 0;
                }
                return storeCategoryNullable.GetValueOrDefault();
            }
        }
    }
}
