using System.ComponentModel;
using System.Globalization;
using LorvaTia;
using Xunit;

namespace GalroLio.Tests.Client
{
	/// <summary>The WinForms licence gate's pages load their designer resources (no display needed).</summary>
	public class LicenseGateTests
	{
		[Fact]
		public void GatePagesFindTheirResources()
		{
			foreach (var page in new[] { "EnterLicense", "RegisterFree" })
			{
				var type = typeof(ProductInfoProvider).Assembly.GetType("TorbeRo.Shared.Controls.Activation." + page, true);
				Assert.NotNull(new ComponentResourceManager(type).GetResourceSet(CultureInfo.InvariantCulture, true, false));
			}
		}
	}
}
