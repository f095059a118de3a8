using System.Globalization;

namespace IxdaRex
{
    /// <summary>
    /// Accessor of hidden strings. Their text is not in this tree: each number gives an opaque token of its own.
    /// </summary>
    internal static class ImageStream
    {
        internal static string ReduceMethod(int id)
        {
            return "s" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
