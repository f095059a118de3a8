/*
 * Narrows an object to a WPF UIElement and yields null when the object is not one.
 */
using System.Windows;

namespace IxdaRex
{
    internal sealed class PackageResolver
    {
        internal static UIElement PublishIcon(object nameID)
        {
            return nameID as UIElement;
        }
    }
}
