/*
 * Casts the object to AssemblyToken; an incompatible object throws InvalidCastException.
 */
namespace IxdaRex
{
    internal sealed class EmulatorService
    {
        internal static AssemblyToken HideFile(object queryPosition) => (AssemblyToken) queryPosition;
    }
}
