/*
 * Casts an object to ImageScope with as, giving null for other types.
 */
namespace IxdaRex
{
    internal sealed class ActivityCollection
    {
        internal static ImageScope ReduceMethod(object keywordsList)
        {
            return keywordsList as ImageScope;
        }
    }
}
