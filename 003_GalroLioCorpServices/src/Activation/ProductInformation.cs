/*
 * Holds the product details returned by the product-information service and gives entry points to
 * fetch and parse them. GetProductInfo only forwards to ProductInfoClient, which builds the URL,
 * sends the request and calls back into Deserialize on a successful reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using GalroLio.CommonHelpers;
using JetBrains.Annotations;

namespace GalroLio.CorpServices.Activation
{
    [Serializable]
    [PublicAPI]
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false, Feature = "renaming")]
    public class ProductInformation
    {
        public Guid productID { get; set; }
        public String alias { get; set; }
        public String name { get; set; }
        public String releaseDescription { get; set; }
        public String releaseDate { get; set; }
        public String lastVersion { get; set; }
        public String productPurchaseUrl { get; set; }
        public String maintenancePurchaseUrl { get; set; }
        public String downloadUrl { get; set; }

        // ReSharper disable once MemberCanBePrivate.Global
        [SuppressMessage("Microsoft.Performance", "CA1811")]
        public static ProductInformation Deserialize(String source)
        {
            // Parsing is left to DataContractDeserialization. ProductInfoClient calls this only
            // after a successful HTTP response, so the failure path never reaches it.
            return DataContractDeserialization<ProductInformation>.Deserialize(source, null, true);
        }

        public static ProductInformation GetProductInfo(ProductInfoParameters parameters)
        {
            return ProductInfoClient.GetProductInfo(parameters);
        }
    }
}
