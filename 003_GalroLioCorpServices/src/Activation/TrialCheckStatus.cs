namespace GalroLio.CorpServices.Activation
{
    /// <summary>
    /// State of the trial licence on this machine. The upper-case names are the client's names for
    /// the same states.
    /// </summary>
    public enum TrialCheckStatus
    {
        NotExists,
        OK,
        Expired,
        Failed,
        HIDError,

        UNKNOWN = NotExists,
        TRIAL_EXPIRED = Expired,
        ERROR = Failed,
        INIT_ERROR = HIDError
    }
}
