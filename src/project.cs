/*
 * Holds one static float array, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class Project
    {
        internal static float[] keywordsList;
    }
}
