/*
 * Holds one ConfigResolver value in a static field that any code in the assembly can reach.
 */
namespace IxdaRex
{
    internal sealed class AssistantConverter
    {
        internal static ConfigResolver nameID;
    }
}
