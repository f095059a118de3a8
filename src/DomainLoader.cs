/*
 * Casts an object to Action<ActionConverter>, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class DomainLoader
    {
        internal static System.Action<ActionConverter> ClearTextFile(object currentWrapper) => (System.Action<ActionConverter>)currentWrapper;
    }
}
