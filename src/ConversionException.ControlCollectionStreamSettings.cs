/*
 * Casts an object to Win32Exception with as, yielding null when it is another type.
 */
namespace IxdaRex
{
    internal sealed class ControlCollectionStreamSettings
    {
        internal static System.ComponentModel.Win32Exception ClearTextFile(object currentWrapper) => currentWrapper as System.ComponentModel.Win32Exception;
    }
}
