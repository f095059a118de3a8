using Microsoft.Win32;

namespace IxdaRex
{
    /// <summary>
    /// The program's registry keys: the user's (UpdateMemory) and the machine's (ClearOutline);
    /// null where the key does not exist.
    /// </summary>
    internal static class PageDesigner
    {
        private const string SoftwareKey = @"Software\IxdaRex";

        internal static RegistryKey UpdateMemory()
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SoftwareKey, true);
        }

        internal static RegistryKey ClearOutline()
        {
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SoftwareKey, true);
        }
    }
}
