namespace IxdaRex
{
    internal sealed class OptionsEditor
    {
        /// <summary>
        /// A column value as a nullable number: NULL (DBNull) gives null.
        /// </summary>
        internal static long? ReduceMethod(object keywordsList)
        {
            return keywordsList as long?;
        }
    }
}
