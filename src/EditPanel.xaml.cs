/*
 * Returns the object as an IPAddress, or null for null or any other type.
 */
using System.Net;

namespace IxdaRex
{
    internal sealed class ActivatorEditorPackageStack
    {
        internal static IPAddress HideFile(object queryPosition) => queryPosition as IPAddress;
    }
}
