namespace IxdaRex
{
    internal sealed class OptionsList
    {
        /// <summary>
        /// Hard cast to the base configuration; any derived configuration also passes.
        /// </summary>
        internal static Seldevel.Settings.BaseConfiguration ReduceMethod(object keywordsList)
        {
            return (Seldevel.Settings.BaseConfiguration)keywordsList;
        }
    }
}
