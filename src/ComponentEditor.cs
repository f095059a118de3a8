/*
 * Returns a RegistryView array's length as nuint; a null array throws.
 */
using Microsoft.Win32;

namespace IxdaRex
{
    internal sealed class ComponentEditor
    {
        internal static nuint ReduceMethod(RegistryView[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
