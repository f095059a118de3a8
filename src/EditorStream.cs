/*
 * Concatenates three strings in order, treating any null argument as empty.
 */
namespace IxdaRex
{
    internal sealed class EditorStream
    {
        internal static string ClearTextFile(string currentWrapper, string handlerInitialized, string userDataInitialized) => currentWrapper + handlerInitialized + userDataInitialized;
    }
}
