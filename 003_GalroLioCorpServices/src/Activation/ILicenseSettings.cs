namespace GalroLio.CorpServices.Activation
{
    /// <summary>
    /// The product's stored licence data, which the activation classes read and update.
    /// </summary>
    public interface ILicenseSettings
    {
        string UserEmail { get; set; }
        string ActivateKey { get; set; }
        string UserName { get; set; }
        string RegisterKey { get; set; }
        string TrialActivationCode { get; set; }
        bool ContinueWithFree { get; set; }
        void Save();
    }
}
