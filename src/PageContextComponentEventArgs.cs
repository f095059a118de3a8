/*
 * Holds one shared static list of Exception objects, null until assigned.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class PageContextComponentEventArgs
    {
        internal static List<Exception> nameID;
    }
}
