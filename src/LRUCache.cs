/*
 * Soft-casts to JObject, compares two PropertyInfo values, counts a ParameterExpression array,
 * hard-casts to Delegate and returns the type handle of string.
 */
namespace IxdaRex
{
    internal sealed class PageConverter
    {
        internal static Newtonsoft.Json.Linq.JObject ReduceMethod(object keywordsList)
        {
            // Any other JToken, such as a JArray, yields null.
            return keywordsList as Newtonsoft.Json.Linq.JObject;
        }
    }
    internal sealed class PageProviderDeviceStream
    {
        internal static bool ReduceMethod(System.Reflection.PropertyInfo keywordsList, System.Reflection.PropertyInfo pathHandle)
        {
            // Uses the == operator that PropertyInfo declares.
            return keywordsList == pathHandle;
        }
    }
    internal sealed class PageSet
    {
        internal static nuint ReduceMethod(System.Linq.Expressions.ParameterExpression[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PageStream
    {
        internal static System.Delegate ReduceMethod(object keywordsList)
        {
            return (System.Delegate)keywordsList;
        }
    }
    internal sealed class PageToken
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(string).TypeHandle;
        }
    }
}
