/*
 * Describes extra feedback recipients as a JSON data contract and encodes them as Base64. The
 * constructor sets SendToCustomEmail and SendToSuperAdmin from the arrays it receives.
 * SendToSupport and SendToProvider start false and must be set by the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace GalroLio.CorpServices.Feedback
{
    [DataContract]
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = false, Feature = "renaming")]
    public class AdditionalRecipients
    {
        [DataMember]
        public String[] CustomEmails { get; set; }
        [DataMember]
        public String[] SuperadminEmails { get; set; }
        [DataMember]
        public Boolean SendToSupport { get; set; }
        [DataMember]
        public Boolean SendToProvider { get; set; }
        [DataMember]
        public Boolean SendToCustomEmail { get; set; }
        [DataMember]
        public Boolean SendToSuperAdmin { get; set; }

        public AdditionalRecipients(String[] customEmails = null, String[] superadminEmails = null)
        {
            CustomEmails = customEmails;
            // A flag is true only for a non-null array with at least one entry, so an empty array
            // behaves like null. For example, one custom email and no superadmin array give
            // SendToCustomEmail true and SendToSuperAdmin false.
            SendToCustomEmail = (CustomEmails != null && CustomEmails.Any());
            SuperadminEmails = superadminEmails;
            SendToSuperAdmin = (SuperadminEmails != null && SuperadminEmails.Any());
        }

        public String GetAsBase64()
        {
            var dcSer = new DataContractJsonSerializer(typeof (AdditionalRecipients));
            Byte[] result;
            using (var ms = new MemoryStream())
            {
                dcSer.WriteObject(ms, this);
                // ToArray copies the whole buffer whatever Position is, so the JSON bytes are
                // complete either way.
                ms.Position = 0;
                result = ms.ToArray();
            }
            return Convert.ToBase64String(result);
        }
    }
}
