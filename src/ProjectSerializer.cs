/*
 * Holds one static Jint JsValue, which is null until some code assigns a value.
 */
namespace IxdaRex
{
    internal sealed class ProjectSerializer
    {
        internal static Jint.Native.JsValue keywordsList;
    }
}
