using System;

namespace IxdaRex
{
    /// <summary>
    /// Size must match the length of hOptions. CreateOptions keeps the two in step.
    /// </summary>
    public struct OutlineHelper
    {
        public UInt32 Size;

        public IntPtr[] hOptions;

        public static OutlineHelper Default
        {
            get
            {
                OutlineHelper options = new OutlineHelper();
                // Zeroed before the fields are set, so any bytes not assigned below start at zero.
                Tint.ZeroMemory(ref options, Tint.CalculateAllocSize(typeof (OutlineHelper)));
                options.hOptions = null;
                options.Size = 0;
                return options;
            }
        }

        public static OutlineHelper CreateOptions(params IntPtr[] eventHandles)
        {
            OutlineHelper options = new OutlineHelper();
            Tint.ZeroMemory(ref options, Tint.CalculateAllocSize(typeof(OutlineHelper)));
            options.Size = (UInt32) eventHandles.Length;
            options.hOptions = eventHandles;
            return options;
        }
    }
}
