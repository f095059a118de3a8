using System.Globalization;

namespace IxdaRex
{
    /// <summary>
    /// Accessor of hidden strings. Their text is not in this tree: each number gives an opaque token of its own.
    /// </summary>
    internal static class StoreTree
    {
        internal static string ClearTextFile(int id)
        {
            return "t" + id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
