/*
 * Holds one shared Jint script Engine in a static field that any code in the assembly can reach.
 */
using Jint;

namespace IxdaRex
{
    internal sealed class AssistantStackComponentEventArgs
    {
        internal static Engine nameID;
    }
}
