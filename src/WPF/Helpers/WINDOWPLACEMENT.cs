/*
 * Sequential-layout mirror of the native WINDOWPLACEMENT struct; changing its field order or types
 * breaks marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace IxdaRex.WPF.Helpers
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        /// <summary>
        /// Set this to Marshal.SizeOf of the struct before native calls use it.
        /// </summary>
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
