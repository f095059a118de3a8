/*
 * Holds one static WebClient, which is null until some code assigns it.
 */
namespace IxdaRex
{
    internal sealed class StreamEditorDeviceStream
    {
        internal static System.Net.WebClient keywordsList;
    }
}
