using LorvaTia.ViewModel;
using Xunit;

namespace GalroLio.Tests.Client
{
    /// <summary>
    /// The rows of the incoming toolbar window. Their commands are WPF types (CustomCommand), so only
    /// the row without a live connection runs here.
    /// </summary>
    public class IncomingConnectionTests
    {
        [Fact]
        public void IncomingRowWithoutServerOnlyLogs()
        {
            var row = new IncomingConnectionInfoVM("PC1");
            row.SetClientControlEnabled(true);
            row.DisconnectClient();
            Assert.Equal("PC1", row.BriefInfo);
        }
    }
}
