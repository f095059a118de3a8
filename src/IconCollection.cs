/*
 * Returns the runtime type handle of WindowSerializer, obtained from the Type that typeof yields.
 */
using System;
using System.CodeDom;
using System.Windows.Threading;
using Seldevel.Persistence;
using Seldevel.Settings;

namespace IxdaRex
{
    sealed class IconCollection
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(WindowSerializer).TypeHandle;
        }
    }
}
