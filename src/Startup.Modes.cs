using IxdaRex.WPF;
using Seldevel.Settings;

namespace IxdaRex
{
    internal static partial class Startup
    {
        /// <summary>
        /// Auto: a user who forces the service gets LocalService, connection testing gets the
        /// engine in the process behind its own port (BuiltInRemote), anyone else BuiltIn.
        /// </summary>
        internal static AppArguments.EngineModeValue ChooseEngineMode(AppArguments.EngineModeValue mode, GeneralSettings general)
        {
            if (mode != AppArguments.EngineModeValue.Auto)
                return mode;
            if (general != null && general.ForceRunAsService)
                return AppArguments.EngineModeValue.LocalService;
            if (general != null && general.ConnectionTesting)
                return AppArguments.EngineModeValue.BuiltInRemote;
            return AppArguments.EngineModeValue.BuiltIn;
        }
    }
}
