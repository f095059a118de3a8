/*
 * Holds one shared static array of string-returning delegates, null until assigned.
 */
using System;

namespace IxdaRex
{
    internal sealed class FormDictionaryComponentEventArgs
    {
        internal static Func<string>[] nameID;
    }
}
