/*
 * Gives the type handle of double, counts a TraceWindow array and hard-casts an object to an
 * AngleSharp select element.
 */
namespace IxdaRex
{
    internal sealed class PartitionHelper
    {
        internal static System.RuntimeTypeHandle ReduceMethod()
        {
            return typeof(double).TypeHandle;
        }
    }
    internal sealed class PartitionScopeDeviceStream
    {
        internal static nuint ReduceMethod(IxdaRex.WPF.TraceWindow[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
    internal sealed class PartitionSite
    {
        internal static AngleSharp.Html.Dom.IHtmlSelectElement ReduceMethod(object keywordsList)
        {
            // A non-select element throws InvalidCastException, and null passes through as null.
            return (AngleSharp.Html.Dom.IHtmlSelectElement)keywordsList;
        }
    }
}
