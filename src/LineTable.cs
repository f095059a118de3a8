/*
 * Views an object as a FunctionCollection, giving null otherwise.
 */
namespace IxdaRex
{
    sealed class LineTable
    {
        internal static FunctionCollection ReduceMethod (object keywordsList)
        {
            return keywordsList as FunctionCollection;
        }
    }
}
