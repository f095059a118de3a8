using IxdaRex.WPF;
using Seldevel.Settings;
using Xunit;

namespace IxdaRex.Tests
{
    public class ShellTests
    {
        [Fact]
        public void AutoTakesTheEngineModeTheSettingsAskForAndAGivenModeStays()
        {
            Assert.Equal(AppArguments.EngineModeValue.BuiltIn, Startup.ChooseEngineMode(AppArguments.EngineModeValue.Auto, new GeneralSettings()));
            Assert.Equal(AppArguments.EngineModeValue.LocalService, Startup.ChooseEngineMode(AppArguments.EngineModeValue.Auto, new GeneralSettings { ForceRunAsService = true, ConnectionTesting = true }));
            Assert.Equal(AppArguments.EngineModeValue.BuiltInRemote, Startup.ChooseEngineMode(AppArguments.EngineModeValue.Auto, new GeneralSettings { ConnectionTesting = true }));
            Assert.Equal(AppArguments.EngineModeValue.Client, Startup.ChooseEngineMode(AppArguments.EngineModeValue.Client, new GeneralSettings { ForceRunAsService = true }));
        }
    }
}
