/*
 * Request inputs for ProductInfoClient: Host picks the server and the others pick the URL path.
 */
using System;

namespace GalroLio.CorpServices.Activation
{
    public class ProductInfoParameters
    {
        public String ProductId { get; set; }
        public String Alias { get; set; }
        public String LicenseActivateKey { get; set; }
        public String Host { get; set; }
    }
}
