/*
 * Returns the runtime type handle of the Microsoft.Win32 OpenFileDialog type.
 */
using Microsoft.Win32;
using System.Windows;

namespace IxdaRex
{
    internal sealed class CommandSerializer
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(OpenFileDialog).TypeHandle;
        }
    }
}
