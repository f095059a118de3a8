/*
 * Narrows an object to WebException with the as operator and yields null when the type does not
 * match.
 */
using System.Net;

namespace IxdaRex
{
    internal sealed class SelectionSettingsComponentEventArgs
    {
        internal static WebException PublishIcon(object nameID)
        {
            return nameID as WebException;
        }
    }
}
