/*
 * Clears a caller's nullable bool to null through the ref parameter, so it reads as neither true
 * nor false.
 */
using System.Windows.Threading;
using Seldevel.Common;
using Seldevel.Controller;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class MemoryResolver
    {
        internal static void ReduceMethod (ref bool? keywordsList)
        {
            keywordsList = default(bool?);
        }
    }
}
