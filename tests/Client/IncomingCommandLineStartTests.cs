using GalroLio.Common;
using LorvaTia;
using Xunit;
using Messages = Resources2.Messages;

namespace GalroLio.Tests.Client
{
	/// <summary>
	/// The service starts the client for an incoming command-line session (AppStarter.GetArgs); the client's
	/// start finds the application argument and the session window's title names the shell (LabelFormatter).
	/// </summary>
	public class IncomingCommandLineStartTests
	{
		[Fact]
		public void ServiceStartForPowerShellNamesPowerShellAndPlainStartIsNoSession()
		{
			var provider = ProductInfoProvider.Instance();
			Assert.False(provider.ReadCommandLineApplication(new[] { Messages.BaseArguments() + Messages.InSessionArgument() }));

			string args = Messages.BaseArguments() + Messages.InSessionArgument() + Messages.ApplicationArgument()
				+ AppCommandBuilder.GetCommand(SysCmdApplication.PwrShl);
			Assert.True(provider.ReadCommandLineApplication(new[] { args }));
			Assert.Equal(SysCmdApplication.PwrShl, provider.CommandLineApplication());
			Assert.Equal("PowerShell", LabelFormatter.SysCmdText(provider.CommandLineApplication()));
		}
	}
}
