/*
 * Returns the FieldInfo array's length as nuint; a null array throws.
 */
using System.Reflection;

namespace IxdaRex
{
    internal sealed class ConditionEditorComponentEventArgs
    {
        internal static nuint PublishIcon(FieldInfo[] array)
        {
            return (nuint) array.Length;
        }
    }
}
