/*
 * Fetches product information over HTTP. The public GetProductInfo builds a request URL from
 * ProductInfoParameters, and the private overload sends a GET to it and deserializes the reply
 * into ProductInformation. A failed request is logged with its status code, or "null" when none
 * came back, and then returns null instead of throwing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http;
using System.Text;
using GalroLio.CommonHelpers;
using JetBrains.Annotations;

namespace GalroLio.CorpServices.Activation
{
    public class ProductInfoClient
    {
        // ReSharper disable once InconsistentNaming
        // ReSharper disable once MemberCanBePrivate.Global
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames"), PublicAPI]
        public static ProductInformation GetProductInfo(ProductInfoParameters parameters)
        {
            var stringBuilder = new StringBuilder();
            // The base URL comes from the ProductInfoUrl setting, or a default template. Its {0}
            // is replaced by Host, or by a built-in host when Host is null or whitespace.
            stringBuilder.AppendFormat(GalroLio.CorpServices.ServiceSettings.Get("ProductInfoUrl", "https://{0}/api"), string.IsNullOrWhiteSpace(parameters.Host)
                ? "foris.products.example" : parameters.Host);
            // The product path needs both ProductId and Alias to be non-blank. For example,
            // ProductId P, Alias a and key K give base + /products/P/a/K. A blank alias falls back
            // to base + /licenses/product/K.
            if (!string.IsNullOrWhiteSpace(parameters.ProductId) && !string.IsNullOrWhiteSpace(parameters.Alias))
            {
                stringBuilder.AppendFormat("/products/{0}/{1}", parameters.ProductId, parameters.Alias);
                // Uses IsNullOrEmpty, unlike the check above, so a whitespace-only key is still
                // appended.
                if (!string.IsNullOrEmpty(parameters.LicenseActivateKey))
                {
                    stringBuilder.AppendFormat("/{0}", parameters.LicenseActivateKey);
                }
            }
            else
            {
                stringBuilder.Append("/licenses/product/");
                stringBuilder.Append(parameters.LicenseActivateKey);
            }

            return GetProductInfo(stringBuilder.ToString());
        }

        // ReSharper disable once InconsistentNaming
        // ReSharper disable once MemberCanBePrivate.Local
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
        private static ProductInformation GetProductInfo(String url)
        {
            HttpStatusCode? statusCode;
            String response;
            var ok = url.SendHttpRequest(HttpMethod.Get, out statusCode, out response);
            if (!ok)
            {
                Logger.ErrorFormat("ProductInfoClient.GetProductInfo failed; HTTStatusCode: {0}, response: {1}", 
                    !statusCode.HasValue ? "null" : statusCode.Value.ToString(),
                    response);
            }

            return ok ? ProductInformation.Deserialize(response) : null;
        }
    }
}
