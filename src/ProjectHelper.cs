/*
 * Overwrites the referenced SolutionSettings variable with its default value.
 */
namespace IxdaRex
{
    internal sealed class ProjectHelper
    {
        internal static void ReduceMethod(ref SolutionSettings keywordsList)
        {
            keywordsList = default(SolutionSettings);
        }
    }
}
