/*
 * Casts an object to Action<DirectoryFactory[]>, throwing InvalidCastException on a mismatch.
 */
using System.Windows.Controls;

namespace IxdaRex
{
    internal sealed class ImageEditor
    {
        internal static System.Action<DirectoryFactory[]> ClearTextFile(object currentWrapper) => (System.Action<DirectoryFactory[]>)currentWrapper;
    }
}
