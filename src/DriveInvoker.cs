/*
 * Casts an object to ProgressBar, throwing InvalidCastException for other types.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class DriveInvoker
    {
        internal static ProgressBar ClearTextFile(object currentWrapper) => (ProgressBar)currentWrapper;
    }
}
