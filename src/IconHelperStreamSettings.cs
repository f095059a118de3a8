/*
 * Compares two PropertyInfo objects using the == operator that PropertyInfo declares.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class IconHelperStreamSettings
    {
        internal static bool ClearTextFile(PropertyInfo currentWrapper, PropertyInfo handlerInitialized) => currentWrapper == handlerInitialized;
    }
}
