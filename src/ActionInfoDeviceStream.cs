/*
 * Returns the length of a PropertyInfo array as nuint; a null array throws.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ActionInfoDeviceStream
    {
        internal static nuint ReduceMethod(PropertyInfo[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
