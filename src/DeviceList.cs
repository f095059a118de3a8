/*
 * Returns an ICollector array's length as nuint; a null array throws NullReferenceException.
 */
namespace IxdaRex
{
    internal sealed class DeviceList
    {
        internal static nuint ClearTextFile(Seldevel.Controller.ICollector[] currentWrapper) => (nuint)currentWrapper.Length;
    }
}
