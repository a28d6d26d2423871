/*
 * Carries activation inputs and results as settable properties, and can project the subset needed
 * for offline activation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalroLio.CommonHelpers;
using GalroLio.CorpServices.Activation.WebServices;

namespace GalroLio.CorpServices.Activation
{
    public class ActivationParameters
    {
        public String Email { get; set; }
        public String ProductId { get; set; }
        public String Features { get; set; }
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        public Boolean ShowThanksForActivation { get; set; }
        public String OutMessage { get; set; }
        public DateTime? OutExpireDate { get; set; }
        public String TrialActivationCode { get; set; }
        public Boolean IsFreeware { get; set; }
        public String SourceAlias { get; set; }

        /// <summary>
        /// Copies only Email, ProductId, TrialActivationCode, IsFreeware and SourceAlias into a new
        /// OfflineActivationParameters. Features, ShowThanksForActivation, OutMessage and
        /// OutExpireDate are left behind, and setting a property on either object later does not
        /// change the other.
        /// </summary>
        public OfflineActivationParameters GetOfflineActivationParameters()
        {
            return new OfflineActivationParameters()
            {
                Email = Email, 
                ProductId = ProductId, 
                TrialActivationCode = TrialActivationCode, 
                IsFreeware = IsFreeware,
                SourceAlias = SourceAlias
            };
        }
    }
}
