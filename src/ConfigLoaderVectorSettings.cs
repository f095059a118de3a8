using Jint.Native;

namespace IxdaRex
{
    sealed class ConfigLoaderVectorSettings
    {
        /// <summary>
        /// Allocates an array of null entries; a negative size throws.
        /// </summary>
        internal static JsValue[] SplitSymbol(int wrapperCount)
        {
            return new JsValue[wrapperCount];
        }
    }

}
