namespace IxdaRex
{
    internal sealed class PluginService
    {
        internal static void ReduceMethod(ref System.Nullable<int> keywordsList)
        {
            // Sets the nullable int to no value, which differs from zero.
            keywordsList = default(System.Nullable<int>);
        }
    }
}
