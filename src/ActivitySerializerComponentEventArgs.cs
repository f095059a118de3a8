/*
 * Holds one FormService value in a static field that any code in the assembly can reach.
 */
namespace IxdaRex
{
    internal sealed class ActivitySerializerComponentEventArgs
    {
        internal static FormService nameID;
    }
}
