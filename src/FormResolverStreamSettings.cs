/*
 * Casts an object to RegistryProvider, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class FormResolverStreamSettings
    {
        internal static RegistryProvider ClearTextFile(object currentWrapper) => (RegistryProvider)currentWrapper;
    }
}
