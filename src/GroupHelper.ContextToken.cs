/*
 * Casts an object to XmlFileFactory with as, yielding null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ContextToken
    {
        internal static XmlFileFactory ClearTextFile(object currentWrapper) => currentWrapper as XmlFileFactory;
    }
}
