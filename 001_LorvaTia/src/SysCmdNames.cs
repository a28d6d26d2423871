using GalroLio.Common;

/// <summary>Titles of the shells an incoming command-line session runs.</summary>
public static class SysCmdNames
{
	public static string GetApplicationTitle(SysCmdApplication application)
	{
		switch (application)
		{
			case SysCmdApplication.Fs:
				return "Command Prompt";
			case SysCmdApplication.PwrShl:
				return "PowerShell";
			default:
				return string.Empty;
		}
	}
}
