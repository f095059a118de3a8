/*
 * Applies an explicit conversion from AssistantSite to ToolboxProvider, which can fail at run
 * time.
 */
namespace IxdaRex
{
    internal sealed class StubToken
    {
        internal static ToolboxProvider ReduceMethod(AssistantSite keywordsList)
        {
            return (ToolboxProvider)keywordsList;
        }
    }
}
