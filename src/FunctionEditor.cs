/*
 * Converts a string to an XName through its string conversion operator.
 */
namespace IxdaRex
{
    internal sealed class FunctionEditor
    {
        internal static System.Xml.Linq.XName ClearTextFile(string currentWrapper) => (System.Xml.Linq.XName)currentWrapper;
    }
}
