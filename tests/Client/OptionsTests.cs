using System.IO;
using GalroLio.Common;
using LorvaTia.ViewModel;
using LorvaTia.ViewModel.Options;
using TorbeRo.Shared.DynamicProxies;
using Newtonsoft.Json;
using Xunit;

namespace GalroLio.Tests.Client
{
	/// <summary>
	/// Options pages' data objects and their validation through DataErrorInfoProxy (the pages edit
	/// them through the proxy; OK validates, ends the edit and saves into RaConfig).
	/// </summary>
	public class OptionsTests
	{
		private static DataErrorInfoProxy EditProxy(ProxyServerConfigMode mode, string host, string port)
		{
			RaConfig.Instance.NetworkConfig.ProxyServerConfigMode = mode;
			RaConfig.Instance.NetworkConfig.ProxyServerHost = host;
			RaConfig.Instance.NetworkConfig.ProxyServerPort = port;
			RaConfig.Instance.NetworkConfig.ProxyServerPassword = "secret";
			var settings = new ProxySettingsVM();
			settings.Load();
			var proxy = new DataErrorInfoProxy(settings);
			proxy.BeginEdit();
			return proxy;
		}

		[Fact]
		public void ManualProxyNeedsAnAddressAndAPortInRange()
		{
			var proxy = EditProxy(ProxyServerConfigMode.ConfiguredManually, "", "70000");
			Assert.False(proxy.Validate());
			Assert.Equal("Address cannot be empty", proxy["ProxyServerHost"]);
			Assert.Equal("Error port range", proxy["ProxyServerPort"]);

			// The dependent rule reads the edited mode, not the stored one.
			proxy.TrySetMember("ProxyServerConfigMode", ProxyServerConfigMode.SystemWideSettings);
			proxy.TrySetMember("ProxyServerPort", "0");
			Assert.True(proxy.Validate());
		}

		[Fact]
		public void ProxySettingsSaveTheEditAndKeepTheStoredPassword()
		{
			var proxy = EditProxy(ProxyServerConfigMode.NoProxy, null, null);
			proxy.TrySetMember("ProxyServerConfigMode", ProxyServerConfigMode.ConfiguredManually);
			proxy.TrySetMember("ProxyServerHost", "127.0.0.1");
			proxy.TrySetMember("ProxyServerPort", "3128");
			Assert.Null(RaConfig.Instance.NetworkConfig.ProxyServerHost);
			Assert.True(proxy.Validate());
			proxy.EndEdit();
			((IProxySettings)proxy.ProxiedObject).Save();

			var network = RaConfig.Instance.NetworkConfig;
			Assert.Equal(ProxyServerConfigMode.ConfiguredManually, network.ProxyServerConfigMode);
			Assert.Equal("127.0.0.1", network.ProxyServerHost);
			Assert.Equal("3128", network.ProxyServerPort);
			Assert.Equal("secret", network.ProxyServerPassword);
		}

		[Fact]
		public void PreventIncomingConnectionsSetOnTheGeneralPageIsKept()
		{
			// OK saves every page, and the General page writes the file: both are put back afterwards.
			var saved = JsonConvert.SerializeObject(RaConfig.Instance);
			var file = File.Exists(RaConfig.FilePath) ? File.ReadAllText(RaConfig.FilePath) : null;
			try
			{
				// Both pages as loaded with incoming connections allowed (their Load reads OptionsVM, a
				// WPF type, so the loaded values are set here).
				RaConfig.Instance.ServerConfig.PreventIncomingConnection = false;
				var minutes = new LifeTimeItem("m", TimeUnits.TimeUnitsEnum.Minutes);
				RaConfig.Instance.InactivityInterval = 30;
				var general = new DataErrorInfoProxy(new GeneralOptionsVM
				{
					InactivityIntervalUnitsItem = minutes, InvitationLifeTimeItem = minutes,
					// Digits past the int range pass the page's Required check; the stored interval stays.
					InactivityIntervalStringValue = "99999999999", InvitationLifetimeStringValue = "5",
					AccessLevel = new AccessLevelItem("f", null, true), SoundMute = new SoundMuteItem("s", null, true),
					LoggingLevel = new LogLevelItem("l", TorbeRo.Base.TordaFenLogger.LoggingLevel)
				});
				var security = new DataErrorInfoProxy(new SecurityOptionsVM { JoinSessionModeItem = new SecurityOptionsVM().JoinSessionModes[0] });
				general.BeginEdit();
				security.BeginEdit();
				general.TrySetMember("PreventInConnection", true);

				// OK ends the edit and saves each page in tree order: General, then Security.
				foreach (var page in new[] { general, security })
				{
					page.EndEdit();
					((IProxySettings)page.ProxiedObject).Save();
				}
				Assert.True(RaConfig.Instance.ServerConfig.PreventIncomingConnection);
				Assert.Equal(30, RaConfig.Instance.InactivityInterval);
			}
			finally
			{
				JsonConvert.PopulateObject(saved, RaConfig.Instance, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
				if (file == null)
					File.Delete(RaConfig.FilePath);
				else
					File.WriteAllText(RaConfig.FilePath, file);
			}
		}

		[Fact]
		public void ReceivedFilesFolderMustExistAndCancelDiscards()
		{
			var existing = Path.GetTempPath();
			RaConfig.Instance.FileTransferConfig.DstBaseDirectory = existing;
			var options = new FileTransferOptionsVM();
			options.Load();
			var proxy = new DataErrorInfoProxy(options);
			proxy.BeginEdit();
			proxy.TrySetMember("FileTransferDstDirectory", Path.Combine(existing, "no-such-folder-" + System.Guid.NewGuid()));
			Assert.False(proxy.Validate());
			Assert.Equal("Invalid path specified", proxy["FileTransferDstDirectory"]);

			proxy.CancelEdit();
			Assert.True(proxy.Validate());
			options.Save();
			Assert.Equal(existing, RaConfig.Instance.FileTransferConfig.DstBaseDirectory);
		}
	}
}
