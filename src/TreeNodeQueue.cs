namespace IxdaRex
{
    internal sealed class TreeNodeQueue
    {
        /// <summary>
        /// A new string array of the given length, every element null.
        /// </summary>
        internal static string[] ReduceMethod(int length)
        {
            return new string[length];
        }
    }
}
