using System;

namespace GalroLio.CorpServices.Activation
{
    /// <summary>
    /// Status bits the licence server returns; several may be set at once.
    /// </summary>
    [Flags]
    public enum ActivationErrorCodes
    {
        NoError = 0,
        EmailDoesNotMatch = 1,
        UnexpectedError = 1 << 1,
        ResetLimitAchieved = 1 << 2,
        ErrorInCodeDecryption = 1 << 3,
        LicenseKeyDoesNotExist = 1 << 4,
        LicenseIsRefunded = 1 << 5,
        ProductDoesNotMatch = 1 << 6,
        ExpireDateIsSet = 1 << 7,
        NothingToReset = 1 << 8,
        OnlySmallAdvancementAvailable = 1 << 9,
        InvalidTrialActivationCode = 1 << 10,
        TrialPeriodHasExpired = 1 << 11,
        HardwareAlreadyExists = 1 << 12
    }
}
