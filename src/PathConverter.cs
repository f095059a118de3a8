namespace IxdaRex
{
    internal sealed class PathConverter
    {
        internal static Microsoft.Extensions.Primitives.StringValues ReduceMethod(string keywordsList)
        {
            // Wraps one string as a single-value StringValues; a null string gives an empty value
            // set.
            return (Microsoft.Extensions.Primitives.StringValues)keywordsList;
        }
    }
}
