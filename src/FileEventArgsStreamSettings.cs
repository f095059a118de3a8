/*
 * Casts an object to ClientService, throwing InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class FileEventArgsStreamSettings
    {
        internal static ClientService ClearTextFile(object currentWrapper) => (ClientService)currentWrapper;
    }
}
