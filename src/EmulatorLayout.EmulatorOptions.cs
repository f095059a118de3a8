/*
 * Clears the caller's nullable LicenseStatusMode to null through the ref parameter.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    internal sealed class EmulatorOptions
    {
        internal static void ClearTextFile(ref System.Nullable<LicenseStatusMode> currentWrapper) => currentWrapper = default(System.Nullable<LicenseStatusMode>);
    }
}
