/*
 * Holds one assembly-wide static IAggregationProcessState slot, which starts at its type's default
 * value.
 */
namespace IxdaRex
{
    internal sealed class ProcessFactory
    {
        internal static Seldevel.Controller.IAggregationProcessState keywordsList;
    }
}
