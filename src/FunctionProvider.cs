/*
 * Concatenates four strings in argument order, and null arguments add nothing, so ("a", null, "b",
 * "c") gives "abc".
 */
namespace IxdaRex
{
    internal sealed class FunctionProvider
    {
        internal static string ClearTextFile(string currentWrapper, string handlerInitialized, string userDataInitialized, string node) => currentWrapper + handlerInitialized + userDataInitialized + node;
    }
}
