/*
 * Returns the runtime type handle of HasSurrogateType through typeof.
 */
namespace IxdaRex
{
    internal sealed class ConnectionAttributeStreamSettings
    {
        internal static System.RuntimeTypeHandle ClearTextFile() => typeof(Remoting.HasSurrogateType).TypeHandle;
    }
}
