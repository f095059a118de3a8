/*
 * Casts an object to ControlToken, and throws when the object does not match.
 */
namespace IxdaRex
{
    internal sealed class ServerLoader
    {
        internal static ControlToken ReduceMethod(object keywordsList)
        {
            return (ControlToken)keywordsList;
        }
    }
}
