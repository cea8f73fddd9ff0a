/*
 * Request body for "product/validate", sending a product code string and an integer product
 * version.
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using System;
    using System.Security;

    [Serializable]
    public class ProductValidateRequest
    {
        [SerializeInfo("product_code", false)]
        public string ProductCode { get; set; }

        [SerializeInfo("product_version", false)]
        public int ProductVersion { get; set; }
    }
}
