/*
 * Returns the runtime handle of the System.Text.Encoding type, taken from its typeof Type object.
 */
using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

namespace IxdaRex
{
    sealed class FormSerializer
    {
        internal static RuntimeTypeHandle ReduceMethod ()
        {
            return typeof(Encoding).TypeHandle;
        }
    }
}
