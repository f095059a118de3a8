/*
 * Converts an object to the WindowsInstaller Installer type with as, and gives null on mismatch.
 */
using WindowsInstaller;

namespace IxdaRex
{
    internal sealed class SolutionDeviceStream
    {
        internal static Installer ReduceMethod(object keywordsList)
        {
            return keywordsList as Installer;
        }
    }
}
