/*
 * Casts an object to DriveProvider, throwing InvalidCastException on other types.
 */
namespace IxdaRex
{
    internal sealed class AssistantService
    {
        internal static DriveProvider ReduceMethod(object keywordsList)
        {
            return (DriveProvider)keywordsList;
        }
    }
}
