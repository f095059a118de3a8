namespace IxdaRex
{
    /// <summary>
    /// Holds no session database yet: the starting value while one is being opened.
    /// </summary>
    internal sealed class TemplateHelper
    {
        internal static AspectFactory keywordsList;
    }
}
