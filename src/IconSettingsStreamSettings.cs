/*
 * Returns the length of an EncodingInfo array as nuint.
 */
using System.Text;

namespace IxdaRex
{
    internal sealed class IconSettingsStreamSettings
    {
        internal static nuint ClearTextFile(EncodingInfo[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
