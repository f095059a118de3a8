/*
 * Contract that supplies an IPAddress and a 16-bit unsigned value.
 */
namespace IxdaRex
{
    public interface PackageTree
    {
        System.Net.IPAddress ReduceMethod();

        ushort UncheckGroup();
    }
}
