/*
 * Payload of the product-list reply: the Product entries read from "products".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Security;

    [Serializable]
    public class ProductListResponseData
    {
        [SerializeInfo("products", false)]
        public List<Product> Products { get; set; }
    }
}
