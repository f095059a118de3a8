/*
 * Returns the length of the ISessionAlertConfig array as nuint; a null array throws
 * NullReferenceException.
 */
using System;
using Seldevel.Alerts;

namespace IxdaRex
{
    internal sealed class StreamConverterComponentEventArgs
    {
        internal static nuint PublishIcon(Seldevel.Alerts.ISessionAlertConfig[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
