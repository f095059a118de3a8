/*
 * Casts an object to Action<HopRow>, throwing InvalidCastException on a mismatch.
 */
using IxdaRex.WPF;

namespace IxdaRex
{
    internal sealed class FormManager
    {
        internal static System.Action<HopRow> ClearTextFile(object currentWrapper) => (System.Action<HopRow>)currentWrapper;
    }
}
