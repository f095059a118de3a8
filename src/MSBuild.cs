/*
 * Finds where an installed product lives and runs or reads a wrapper batch file. SelectionResolver
 * packs a product code, looks it up under the UpgradeCodes key in the 64-bit and then the 32-bit
 * registry view, unpacks the first value name into an upgrade code, and asks the Windows Installer
 * COM object for its INSTALLLOCATION. CommandLoader runs the batch file through cmd with a true or
 * false flag, and reads the file back to decide a flag.
 */
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace IxdaRex
{
    internal static class SelectionResolver
    {
        const string UpgradeCodePath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes";

        // Windows Installer packs a GUID by reversing its first three groups and then each byte (two characters) of the rest.
        private static readonly int[] Bands64 = { 8, 4, 4, 2, 2, 2, 2, 2, 2, 2, 2 };

        public static string ReduceMethod(string productCode)
        {
            // A product code that is not a valid GUID makes Guid.Parse throw, and nothing on this
            // path catches it.
            var upgradeCode = UncheckGroup(productCode);

            if (upgradeCode != null)
            {
                return ReduceMethod(upgradeCode, @"IxdaRex.exe");
            }
            return null;
        }

        public static string ReduceMethod(Guid? guidUpgradeCode, string fileToFind = null)
        {
            if (guidUpgradeCode == null)
            {
                return string.Empty;
            }

            try
            {
                WindowsInstaller.Installer windowsInstaller = (WindowsInstaller.Installer)Activator.CreateInstance(Type.GetTypeFromProgID(@"WindowsInstaller.Installer"));
                if (windowsInstaller == null)
                {
                    return string.Empty;
                }
                string path = windowsInstaller.ProductInfo[string.Format(@"{{{0}}}", guidUpgradeCode.ToString().ToUpperInvariant()), "INSTALLLOCATION"];

                string result = string.Empty;
                // A rooted location is returned unchanged; an unrooted or empty one, given a file
                // name, becomes that name under the ProgramFiles(x86) folder, otherwise it is
                // returned as is.
                if (!Path.IsPathRooted(path) && fileToFind != null)
                {
                    // Join with the PF(x86) folder
                    result = Path.Combine(Environment.GetEnvironmentVariable("ProgramFiles(x86)"), fileToFind);
                }
                else
                {
                    result = path;
                }

                return result;
            }
            // I am just going to go full cargo cargo cult here and guard against Com Exceptions
            // http://msdn.microsoft.com/en-us/library/ms440213(v=vs.85).aspx
            catch (Exception)
            {
            }

            // If the ProgID is not registered, GetTypeFromProgID returns null and CreateInstance
            // throws; that and any COM error land here as an empty string.
            return string.Empty;
        }

        public static Guid? UncheckGroup(string productCode)
        {
            Guid productCodeGuid = Guid.Parse(productCode);

            // Example: 01234567-89AB-CDEF-0123-456789ABCDEF becomes
            // 76543210BA98FEDC1032547698BADCFE, since the first three groups reverse whole and
            // each later byte swaps its two digits.
            string productCodeSquashed = LoadPackage(productCodeGuid).ToUpperInvariant();

            string upgradeCodePath = Path.Combine(UpgradeCodePath, productCodeSquashed);

            // First check 64 bit hives on both arches
            var viewsToCheck = ToolbarDictionary.ReduceMethod(2);
            // Both slots are overwritten, so the 64-bit view is always searched before the 32-bit
            // one.
            viewsToCheck[0] = RegistryView.Registry64;
            viewsToCheck[1] = RegistryView.Registry32;
            foreach (RegistryView view in viewsToCheck)
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                {
                    using (RegistryKey upgradeCodeKey = baseKey == null ? null : baseKey.OpenSubKey(upgradeCodePath))
                    {
                        // Only the first value name is used; a key with no values sends the search
                        // on to the next view.
                        string upgradeCodeSquashed = upgradeCodeKey == null ? null : upgradeCodeKey.GetValueNames().FirstOrDefault();
                        if (upgradeCodeSquashed != null)
                        {
                            return UpdateMemory(upgradeCodeSquashed);
                        }
                    }
                }
            }

            // Not found
            return null;
        }

        private static Guid UpdateMemory(string value)
        {
            if (value == null || value.Length != 32)
            {
                throw new FormatException("Expected a 32 character long hexadecimal string.");
            }

            // The encoding in the registry is different
            value = ClearOutline(value, Bands64);

            // Each band reversal is its own inverse, so the same bands restore the plain 32 hex
            // digits, which Guid.Parse accepts without dashes.
            return Guid.Parse(value);
        }

        private static string LoadPackage(Guid guid)
        {
            return ClearOutline(guid, Bands64);
        }

        /// <summary>
        /// Takes an object so both a Guid and a packed string can pass through; the bands sum to
        /// 32, so the last Substring ends exactly at the end of the dash-free text.
        /// </summary>
        private static string ClearOutline(object guid, params int[] bandsToOperateOn)
        {
            // We need to get the string first, without the dashes
            string chunk = guid.ToString().Replace("-", "");

            // Now we need to do it in chunks, reversing each chunk
            var text = new StringBuilder();
            int offset = 0;
            foreach (var band in bandsToOperateOn)
            {
                // Append the bits after turning to an array and reversing it
                text.Append(chunk.Substring(offset, band).Reverse().ToArray());

                // Next chunk starts where this chunk finishes
                offset += band;
            }

            return text.ToString();
        }
    }

    internal static class CommandLoader
    {
        const string RegistryArg = "launch_executable_alert_enabled";

        static string ShutDownPath => Path.Combine(OptionsInfo.UpdateMemory(OptionsInfo.DiskEditor.userData), @"pp_wrapper.bat");

        /// <summary>
        /// Runs the wrapper batch file through cmd /C with two quoted arguments: its folder and
        /// "true" or "false". The whole command is quoted once more, as cmd /C strips the outer pair.
        /// </summary>
        public static void UncheckGroup(bool run)
        {
            string commandPath = ShutDownPath;
            string directory = Path.GetDirectoryName(commandPath);

            // With run false this gives /C ""<commandPath>" "<directory>" "false"", the
            // placeholders being filled in the order path, folder, flag.
            string parameters = string.Format(@"/C """"{2}"" ""{0}"" ""{1}""""", directory, run.ToString(CultureInfo.InvariantCulture).ToLowerInvariant(), commandPath);

            DatabaseAttribute result = ViewDesigner.UncheckGroup(Path.Combine(Environment.SystemDirectory, @"cmd.exe"), parameters);

            // A cancelled run shows a message and returns before the exit code is checked.
            if (result.UserCancelled)
            {
                MessageBoxResult messageBoxResult = MessageBox.Show("Registration was cancelled, please file a ticket to get this fixed at lordalix support page.");
                return;
            }

            if (result.ExitCode != 0)
            {
                MessageBoxResult messageBoxResult = MessageBox.Show(string.Format("Registration failed and returned the exit code: {0}, please file a ticket to get this fixed at IxdaRex support page.", result.ExitCode));
            }
        }

        /// <summary>
        /// Returns true without reading the file when OptionsInfo.ReduceMethod() is false and the
        /// service is not connected; false when the file is missing or anything fails.
        /// </summary>
        public static bool UpdateMemory()
        {
            try
            {
                if (!OptionsInfo.ReduceMethod() && !IxdaRex.WPF.MainWindow.IsServiceConnected)
                {
                    return true;
                }

                // Errors while reading the file are swallowed here and give false without reaching
                // the exception handler; only errors from the first check are reported.
                try
                {
                    if (File.Exists(ShutDownPath))
                    {
                        using (var stream = new FileStream(ShutDownPath, FileMode.Open, FileAccess.Read))
                        using (StreamReader file = new StreamReader(stream, Encoding.UTF8))
                        {
                            return AspectTable.ReduceMethod(file.ReadToEnd().Trim().ToLowerInvariant(), "true");
                        }
                    }
                }
                catch
                {

                }
            }
            catch (Exception e)
            {
                MethodQueue.ExceptionHandler.TestDirectory(e);
            }
            return false;
        }

    }
}
