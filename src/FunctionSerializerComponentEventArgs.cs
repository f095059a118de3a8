/*
 * Returns the length of the PropertyInfo array as nuint; for example, three properties give 3.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class FunctionSerializerComponentEventArgs
    {
        internal static nuint PublishIcon(PropertyInfo[] nameID)
        {
            return (nuint)nameID.Length;
        }
    }
}
