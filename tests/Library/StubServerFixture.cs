using System;
using System.IO;
using StubServers;
using Xunit;

namespace GalroLio.Tests.Library
{
    /// <summary>Starts the maker's-servers stand-in on the port tests/App.config names.</summary>
    public class StubServerFixture : IDisposable
    {
        public const int Port = 18090;

        public StubServerFixture()
        {
            ReceivedFolder = Path.Combine(Path.GetTempPath(), "stub-received-" + Guid.NewGuid().ToString("N"));
            Start();
        }

        public void Start()
        {
            Server = new StubServer(Port, ReceivedFolder, UpdatesFolder);
        }

        public StubServer Server { get; private set; }

        public string ReceivedFolder { get; private set; }

        /// <summary>The update server's folder (product.json and setups); empty unless a test puts files there.</summary>
        public string UpdatesFolder { get; } = Path.Combine(Path.GetTempPath(), "stub-updates-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition(Name)]
    public class ServerCollection : ICollectionFixture<StubServerFixture>
    {
        public const string Name = "maker's servers stand-in";
    }
}
