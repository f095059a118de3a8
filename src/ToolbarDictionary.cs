namespace IxdaRex
{
    class ToolbarDictionary
    {
        /// <summary>
        /// A negative length throws OverflowException; zero gives an empty array.
        /// </summary>
        internal static Microsoft.Win32.RegistryView[] ReduceMethod(int keywordsList)
        {
            return new Microsoft.Win32.RegistryView[keywordsList];
        }
    }
}
