/*
 * Casts an object to ClientCollection, throwing InvalidCastException when it is another type.
 */
namespace IxdaRex
{
    internal sealed class EditorConverterStreamSettings
    {
        internal static ClientCollection ClearTextFile(object currentWrapper) => (ClientCollection)currentWrapper;
    }
}
