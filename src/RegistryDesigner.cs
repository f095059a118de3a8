using System;

namespace IxdaRex
{
    internal static class RegistryDesigner
    {
        /// <summary>
        /// Decrypts a resource package with its key. The packages' cipher is not in the code (and
        /// the key is a hidden string), so no package can be opened: the package loader reports
        /// the package as failed.
        /// </summary>
        internal static byte[] ClearOutline(byte[] data, string key)
        {
            throw new NotSupportedException("The resource packages' cipher is not in the code.");
        }
        /// <summary>Encrypts a resource package with its key; the cipher is not in the code.</summary>
        internal static byte[] LoadPackage(byte[] data, string key)
        {
            throw new NotSupportedException("The resource packages' cipher is not in the code.");
        }

        /// <summary>Encrypts a package file into another; the cipher is not in the code.</summary>
        internal static void UpdateMemory(string inputPath, string outputPath, string key)
        {
            throw new NotSupportedException("The resource packages' cipher is not in the code.");
        }
    }
}
