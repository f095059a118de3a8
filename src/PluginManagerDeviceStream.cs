namespace IxdaRex
{
    internal sealed class PluginManagerDeviceStream
    {
        /// <summary>
        /// Soft cast: null unless the object is a CLR array, which the template engine hands to its
        /// script wrapped as it is (the script reaches it through Enumerable) instead of copied into
        /// a script array.
        /// </summary>
        internal static System.Array ReduceMethod(object keywordsList)
        {
            return keywordsList as System.Array;
        }
    }
}
