namespace IxdaRex
{
    class TreeNodeAttribute
    {
        /// <summary>
        /// Uses JToken's implicit string conversion, which wraps the string as a JSON string value
        /// rather than parsing it as JSON.
        /// </summary>
        internal static Newtonsoft.Json.Linq.JToken ReduceMethod(string keywordsList)
        {
            return (Newtonsoft.Json.Linq.JToken)keywordsList;
        }
    }
}
