using GalroLio.Common;

/// <summary>
/// The program's single licence object, under the names its callers use.
/// </summary>
public static class LicenseProvider
{
    private static readonly object m_lock = new object();
    private static RaLicenseActivation m_activation;

    public static RaLicenseActivation Get()
    {
        lock (m_lock)
            return m_activation ?? (m_activation = new RaLicenseActivation());
    }

    public static RaLicenseActivation A() { return Get(); }

    public static RaLicenseActivation GetInstance() { return Get(); }

    public static RaLicenseActivation GetActivation() { return Get(); }

    public static RaLicenseActivation GetLicenseActivation() { return Get(); }

    /// <summary>True when a licence key was entered on this machine before.</summary>
    public static bool a() { return !string.IsNullOrEmpty(RaLicenseSettings.Instance.ActivateKey); }

    /// <summary>The name of the edition the stored licence key is for.</summary>
    public static string B() { return Get().LicensedEditionName; }
}
