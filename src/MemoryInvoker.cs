/*
 * Returns the runtime type handle of the docking library's DocumentWindow.
 */
using System;
using ActiproSoftware.Windows.Controls.Docking;

namespace IxdaRex
{
    sealed class MemoryInvoker
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(DocumentWindow).TypeHandle;
        }
    }
}
