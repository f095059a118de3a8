/*
 * Two hard casts from object, one to StubContext and one to SharedConfiguration, each throwing
 * InvalidCastException on a mismatch.
 */
namespace IxdaRex
{
    internal sealed class MethodHelper
    {
        internal static StubContext ReduceMethod(object keywordsList)
        {
            return (StubContext)keywordsList;
        }
    }
    internal sealed class MethodFactory
    {
        internal static Seldevel.Settings.SharedConfiguration ReduceMethod(object keywordsList)
        {
            return (Seldevel.Settings.SharedConfiguration)keywordsList;
        }
    }
}
