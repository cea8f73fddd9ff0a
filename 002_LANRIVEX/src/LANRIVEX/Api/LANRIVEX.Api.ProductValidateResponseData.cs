/*
 * Payload of the validate reply: a success flag from "succeeded" and a Product.FailureType read
 * from "failure_type".
 */
namespace LANRIVEX.Api
{
    using Belterio.Serialization;
    using LANRIVEX;
    using System;
    using System.Security;

    [Serializable]
    public class ProductValidateResponseData
    {
        [SerializeInfo("succeeded", false)]
        public bool Succeeded { get; set; }

        [SerializeInfo("failure_type", false)]
        public Product.FailureType FailureType { get; set; }
    }
}
