/*
 * Creates a jagged byte array of the given length whose inner arrays are all null.
 */
namespace IxdaRex
{
    internal sealed class ProcessDictionary
    {
        internal static byte[][] ReduceMethod(int keywordsList)
        {
            return new byte[keywordsList][];
        }
    }
}
