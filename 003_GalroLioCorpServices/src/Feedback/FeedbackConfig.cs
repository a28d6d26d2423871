/*
 * Splits feedback settings into user-entered fields and a derived config that adds machine,
 * product and service details. FeedbackConfig can be seeded from a user config, copying only the
 * five user fields.
 */
using System;
using GalroLio.CorpServices.Feedback.WebServices;

namespace GalroLio.CorpServices.Feedback
{
    public class UserDefinedFeedbackConfig
    {
        /// <summary>
        /// String fields start empty rather than null, so a config that was never filled in still
        /// yields empty strings.
        /// </summary>
        public String UserName = String.Empty;
        public String Email = String.Empty;
        public String Text = String.Empty;
        public Boolean AttachLogs;
        public Boolean PostToForum;

        public void CopyTo(UserDefinedFeedbackConfig otherInstance)
        {
            // A null target is ignored rather than throwing.
            if (otherInstance == null) return;
            otherInstance.UserName = UserName;
            otherInstance.Email = Email;
            otherInstance.Text = Text;
            otherInstance.AttachLogs = AttachLogs;
            otherInstance.PostToForum = PostToForum;
        }
    }
    public class FeedbackConfig : UserDefinedFeedbackConfig
    {
        public String ComputerName;
        public String ProductId;
        public String ProductAlias;
        public String BuildNumber;
        public String Hid;
        public String ActivationKey;
        public MBSBuildType MbsBuildType;
        public Guid MbsOwnerId;
        public Boolean IsManaged;
        public String ManagedServiceEndpoint;

        public FeedbackConfig()
        {

        }

        public FeedbackConfig(UserDefinedFeedbackConfig baseConfig)
        {
            // With a null base config, the user fields keep their empty defaults.
            if (baseConfig != null)
            {
                baseConfig.CopyTo(this);
            }
        }
    }
}
