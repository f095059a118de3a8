namespace IxdaRex
{
    /// <summary>
    /// Holds a shared static address list, null until assigned.
    /// </summary>
    internal sealed class EmulatorManager
    {
        internal static System.Collections.Generic.ICollection<string> keywordsList;
    }
}
