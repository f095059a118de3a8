using System;
using System.IO;
using System.Threading.Tasks;
using IxdaRex.WPF;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The engine modes with the engine in the UI's own process, each class in a test process of
    /// its own: BuiltIn (no transport) and BuiltInRemote (behind 127.0.0.1:9637, the UI its client).
    /// </summary>
    public abstract class ShellEngineInProcess : IDisposable
    {
        private readonly string dataFolder = Path.Combine(Path.GetTempPath(), "ixdarex-inprocess-" + Guid.NewGuid().ToString("N"));

        protected ShellEngineInProcess()
        {
            Environment.SetEnvironmentVariable(OptionsInfo.DataFolderVariable, dataFolder);
            // The application object, as the UI's start makes it before its main window.
            new MethodQueue();
        }

        public void Dispose()
        {
            // The engine in this process may still be writing its log there.
            try { Directory.Delete(dataFolder, true); } catch (IOException) { }
        }

    }

    public class ShellBuiltInTests : ShellEngineInProcess
    {
        [Fact]
        public async Task TheEngineInTheProcessIsTheUisConnection()
        {
            var connection = await Startup.ConnectEngine(AppArguments.EngineModeValue.BuiltIn, new BitmapQueue());
            Assert.Null(connection.Transport);
            var id = Assert.Single(await Startup.CreateTraces(connection.PingServer, new[] { "127.0.0.1" }));
            Assert.Contains(id, connection.PingServer.GetRunningCollectorsIDs());
            MethodQueue.Current.ClearTemplate();
        }
    }

    public class ShellBuiltInRemoteTests : ShellEngineInProcess
    {
        [Fact]
        public async Task TheEngineInTheProcessServesTheUiOnItsOwnPort()
        {
            using (var connection = await Startup.ConnectEngine(AppArguments.EngineModeValue.BuiltInRemote, null))
            {
                Assert.NotNull(connection.Transport);
                var id = Assert.Single(await Startup.CreateTraces(connection.PingServer, new[] { "127.0.0.1" }));
                Assert.Contains(id, connection.PingServer.GetRunningCollectorsIDs());
            }
        }
    }
}
