/*
 * Soft-casts an object to ToolboxCollection, giving null on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class PluginSet
    {
        internal static ToolboxCollection ReduceMethod(object keywordsList)
        {
            return keywordsList as ToolboxCollection;
        }
    }
}
