/*
 * Gives the length of an ISessionAlertConfig array as nuint; a null array throws.
 */
namespace IxdaRex
{
    internal sealed class PackageTokenDeviceStream
    {
        internal static nuint ReduceMethod(Seldevel.Alerts.ISessionAlertConfig[] keywordsList)
        {
            return (nuint)keywordsList.Length;
        }
    }
}
