/*
 * Gives the DBNull singleton when the object is DBNull, and null otherwise.
 */
namespace IxdaRex
{
    internal sealed class PaneContext
    {
        internal static System.DBNull ReduceMethod(object keywordsList)
        {
            return keywordsList as System.DBNull;
        }
    }
}
