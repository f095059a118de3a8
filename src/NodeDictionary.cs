namespace IxdaRex
{
    internal sealed class NodeDictionary
    {
        /// <summary>
        /// New zero-filled array of the given length; a negative length throws OverflowException,
        /// and zero gives an empty array.
        /// </summary>
        internal static double[] ReduceMethod(int keywordsList)
        {
            return new double[keywordsList];
        }
    }
}
