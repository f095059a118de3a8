/*
 * Holds one shared static enumerator over IPAddress values, null until assigned.
 */
using System.Collections.Generic;
using System.Net;

namespace IxdaRex
{
    internal sealed class DirectoryLayoutComponentEventArgs
    {
        internal static IEnumerator<IPAddress> nameID;
    }
}
