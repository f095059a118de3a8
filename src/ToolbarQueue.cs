/*
 * Computes a 32-bit hash over a string's UTF-16 code units.
 */
namespace IxdaRex
{
    sealed class ToolbarQueue
    {
        internal static uint ReduceMethod(string text)
        {
            // FNV-1a hash
            var hash = default(uint);
            // Null text yields 0, while empty text yields the starting basis unchanged.
            if (text != null)
            {
                hash = 2166136261;
                for (var index = 0; index < text.Length; index++)
                {
                    hash = ((((uint)text[index]) ^ hash) * 16777619);
                }
            }
            return hash;
        }
    }
}
