/*
 * Casts an object to a WPF Run, and rebuilds a plain structure by copying a byte array's memory
 * into a new value.
 */
using System.CodeDom;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Documents;

namespace IxdaRex
{
    sealed class LineResolver
    {
        internal static Run ReduceMethod (object keywordsList)
        {
            return (Run)keywordsList;
        }

        /// <summary>
        /// Reads a plain structure back from the bytes it was written as; throws when the length
        /// differs.
        /// </summary>
        internal static T ResolvePlugin<T>(byte[] data) where T : struct
        {
            // SizeOf gives the unmanaged size, so a struct of two ints accepts only an 8-byte
            // array.
            if (data.Length != System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)))
                throw new System.ArgumentException("Stored data has the wrong length.");
            // Pinned so the collector cannot move the array while its address is in use.
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                return (T)System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                // Runs in finally so the pin is released even when the copy throws.
                handle.Free();
            }
        }
    }
}
