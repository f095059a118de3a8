/*
 * Returns the runtime type handle of the AlertScriptedPage type.
 */
using IxdaRex.WPF;
using System;
namespace IxdaRex
{
    internal sealed class BookmarkSet
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(AlertScriptedPage).TypeHandle;
        }
    }
}
