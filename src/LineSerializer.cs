using System.Globalization;

namespace IxdaRex
{
    /// <summary>
    /// Accessor of hidden strings. Their text is not in this tree: each number gives an opaque token of its own.
    /// </summary>
    internal static class LineSerializer
    {
        internal static string AttachAspect(int id)
        {
            return "l" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
