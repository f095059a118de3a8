using System;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    internal sealed partial class ActivityConverter
    {
        /// <summary>
        /// Reads a native ANSI string; a negative length reads up to its terminating zero.
        /// </summary>
        internal static string ReduceMethod(IntPtr keywordsList, int pathHandle)
        {
            return pathHandle < 0 ? Marshal.PtrToStringAnsi(keywordsList) : Marshal.PtrToStringAnsi(keywordsList, pathHandle);
        }
    }
}
