/*
 * Holds one shared static enumerator over Exception objects, null until assigned.
 */
using System;
using System.Collections.Generic;

namespace IxdaRex
{
    internal sealed class TemplateAttributeComponentEventArgs
    {
        internal static IEnumerator<Exception> nameID;
    }
}
