/*
 * Returns the runtime type handle of WINDOWPLACEMENT, resolved at compile time by typeof.
 */
using IxdaRex.WPF.Helpers;

namespace IxdaRex
{
    internal sealed class EditorEventArgsStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(WINDOWPLACEMENT).TypeHandle;
    }
}
