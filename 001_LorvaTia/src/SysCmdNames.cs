/// <summary>Titles of the partner's command-line applications.</summary>
public static class SysCmdNames
{
    public static string GetApplicationTitle(GalroLio.Common.SysCmdApplication application)
    {
        switch (application)
        {
            case GalroLio.Common.SysCmdApplication.PwrShl:
                return "PowerShell";
            case GalroLio.Common.SysCmdApplication.Fs:
                return LorvaTia.Properties.Resources.wincmdText;
            default:
                return string.Empty;
        }
    }
}
