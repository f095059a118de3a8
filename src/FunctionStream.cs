using System;
using Microsoft.Win32;

namespace IxdaRex
{
    public static class FunctionStream
    {
        public static void ReduceMethod()
        {
            var appType = ".bluesky.19/113dd84";
            var progId = "IxdaRex.5.ifetch";
            var appName = "IxdaRex";

            // The protocol key name is the prog ID followed by the app type string.
            var point = $"{progId}{appType}";
            // The command line is the quoted executable path followed by the quoted link passed by
            // the shell as %1.
            var args = $"\"{System.Reflection.Assembly.GetEntryAssembly().Location}\" \"%1\"";
            Microsoft.Win32.Registry.SetValue(
                $@"HKEY_CURRENT_USER\Software\Classes\{point}",
                string.Empty, appName, RegistryValueKind.String);
            // An empty "URL Protocol" value is what marks the key as a link protocol handler for
            // the shell.
            Microsoft.Win32.Registry.SetValue(
                $@"HKEY_CURRENT_USER\Software\Classes\{point}", "URL Protocol",
                string.Empty, RegistryValueKind.String);
            Microsoft.Win32.Registry.SetValue(
                $@"HKEY_CURRENT_USER\Software\Classes\{point}\shell\open\command", string.Empty,
                args, RegistryValueKind.String);

            // 6.2.9200 is the version Windows 8 reports; the extra registration below is done only
            // from there on.
            Version chunkMinimum = new Version(6, 2, 9200, 0);

            // check if Windows 8 or higher
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                if (Environment.OSVersion.Version >= chunkMinimum)
                {
                    Microsoft.Win32.Registry.SetValue(
                        $@"HKEY_CURRENT_USER\Software\Classes\{progId}",
                        string.Empty, appName, RegistryValueKind.String);
                    Microsoft.Win32.Registry.SetValue(
                        $@"HKEY_CURRENT_USER\Software\Classes\{progId}\shell\open\command", string.Empty,
                        args, RegistryValueKind.String);

                    Microsoft.Win32.Registry.SetValue(
                        $@"HKEY_CURRENT_USER\Software\Classes\{progId}\shell\open\FriendlyAppName", "@=\"{appName}\"",
                        appType, RegistryValueKind.String);
                    // Lists the prog ID under RegisteredApplications, pointing at its Capabilities
                    // path.
                    Microsoft.Win32.Registry.SetValue(
                        $@"HKEY_CURRENT_USER\Software\Classes\RegisteredApplications", progId,
                        $@"Software\Clients\StartMenuInternet\{progId}\Capabilities", RegistryValueKind.String);
                }
            }
        }
    }
}
