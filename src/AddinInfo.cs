/*
 * Declares a read-only contract exposing a byte array, an int and an OptionsSet, plus a static
 * slot that holds a pending ILicense task.
 */
using Seldevel.Licensing;

namespace IxdaRex
{
    interface AddinInfo
    {
        byte[] ReduceMethod { get; }
        int UncheckGroup { get; }
        OptionsSet UpdateMemory { get; }
    }

    class AddinInfoDeviceStream
    {
        internal static System.Threading.Tasks.Task<ILicense> keywordsList;
    }
}
