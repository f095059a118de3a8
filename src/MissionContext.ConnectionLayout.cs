/*
 * Casts an object to MethodSite, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class ConnectionLayout
    {
        internal static MethodSite ClearTextFile(object currentWrapper) => (MethodSite)currentWrapper;
    }
}
