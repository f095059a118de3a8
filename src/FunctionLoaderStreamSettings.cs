namespace IxdaRex
{
    internal sealed class FunctionLoaderStreamSettings
    {
        /// <summary>
        /// Returns the length of a ParameterInfo array as nuint.
        /// </summary>
        internal static nuint ClearTextFile(System.Reflection.ParameterInfo[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
