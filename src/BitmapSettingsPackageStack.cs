/*
 * Overwrites the caller's WINDOWPLACEMENT, passed by reference, with its default value.
 */
namespace IxdaRex
{
    internal sealed class BitmapSettingsPackageStack
    {
        internal static void HideFile(ref IxdaRex.WPF.Helpers.WINDOWPLACEMENT queryPosition) => queryPosition = default;
    }
}
