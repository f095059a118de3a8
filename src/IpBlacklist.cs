/*
 * Helpers that count an IPAddress array, allocate native-integer arrays, and cast objects to a
 * text-box handler, a NetworkConverter and the main window.
 */
namespace IxdaRex
{
    internal sealed class PackageInfo
    {
        internal static nuint ReduceMethod(System.Net.IPAddress[] keywordsList)
        {
            // An empty array gives 0, and a null one throws NullReferenceException.
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PackageInvoker
    {
        internal static System.Action<Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement, string> ReduceMethod(object keywordsList)
        {
            return (System.Action<Seldevel.ScriptedDOMPage.TextBoxControlHtmlElement, string>)keywordsList;
        }
    }
    internal sealed class PackageService
    {
        internal static NetworkConverter ReduceMethod(object keywordsList)
        {
            // Gives null rather than throwing when the object is not a NetworkConverter.
            return keywordsList as NetworkConverter;
        }
    }
    internal sealed class PackageSettings
    {
        internal static nint[] ReduceMethod(int keywordsList)
        {
            // Every slot starts at zero.
            return new nint[keywordsList];
        }
    }
    internal sealed class PageContext
    {
        internal static IxdaRex.WPF.MainWindow ReduceMethod(object keywordsList)
        {
            return (IxdaRex.WPF.MainWindow)keywordsList;
        }
    }
}
