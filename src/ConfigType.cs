/*
 * Declares P/Invoke bindings to the Windows ICMP helper (iphlpapi) and kernel32, plus size values
 * used with reply buffers. A handle from IcmpCreateFile or Icmp6CreateFile is passed as icmpHandle
 * to the send calls and later released with IcmpCloseHandle. The three IcmpSendEcho2Ex overloads
 * map to one native entry point and differ only in whether the APC routine is a DatabaseLoader
 * delegate or a raw pointer, and whether options are passed by ref or as an IntPtr.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    internal static class ConfigType
    {
        // For ICMP
        public const int IcmpBufferExtra = 8;
        public const int Icmp6BufferExtra = 12;

        /// <summary>
        /// Computed once when the class is first used, from a default instance; the inline array
        /// sizes from the MarshalAs attributes are included.
        /// </summary>
        public static readonly int ActivityListSize = Marshal.SizeOf(default(ActivityList));

        public static readonly int MenuItemQueueSize = Marshal.SizeOf(default(MenuItemQueue));

        /// <summary>
        /// With alertable set to true, queued APCs such as the apcRoutine callbacks of the send
        /// calls can run on this thread during the wait.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObjectEx")]
        public static extern DialogInfo WaitForSingleObjectEx(SafeWaitHandle handle, uint milliseconds, bool alertable);

        /// <summary>
        /// SetLastError lets the Win32 error be read through Marshal.GetLastWin32Error right after
        /// a failed call.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpCreateFile", SetLastError = true)]
        public static extern IntPtr IcmpCreateFile();

        [DllImport("iphlpapi", EntryPoint = "Icmp6CreateFile", SetLastError = true)]
        public static extern IntPtr Icmp6CreateFile();

        [DllImport("iphlpapi", EntryPoint = "IcmpCloseHandle", SetLastError = true)]
        public static extern bool IcmpCloseHandle(IntPtr icmpHandle);

        /// <summary>
        /// Takes the APC routine as a delegate and options by ref; the delegate must stay
        /// referenced until the callback has run.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int IcmpSendEcho2Ex(IntPtr icmpHandle, IntPtr eventHandle, DatabaseLoader apcRoutine, uint apcContext, TreeNodeType sourceAddress, TreeNodeType destinationAddress, IntPtr requestData, short requestSize, ref FileInvoker requestOptions, IntPtr replyBuffer, int replySize, int timeout);

        /// <summary>
        /// Takes options as an IntPtr, so IntPtr.Zero can be passed when no options are set.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int IcmpSendEcho2Ex(IntPtr icmpHandle, IntPtr eventHandle, DatabaseLoader apcRoutine, uint apcContext, TreeNodeType sourceAddress, TreeNodeType destinationAddress, IntPtr requestData, short requestSize, IntPtr requestOptions, IntPtr replyBuffer, int replySize, int timeout);

        /// <summary>
        /// Takes the APC routine as an IntPtr, so IntPtr.Zero can be passed when an event handle or
        /// no callback is used.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int IcmpSendEcho2Ex(IntPtr icmpHandle, IntPtr eventHandle, IntPtr apcRoutine, uint apcContext, TreeNodeType sourceAddress, TreeNodeType destinationAddress, IntPtr requestData, short requestSize, ref FileInvoker requestOptions, IntPtr replyBuffer, int replySize, int timeout);

        /// <summary>
        /// Unlike the IPv4 overloads, source and destination are passed by ref as
        /// TemplateCollection structs rather than by value.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "Icmp6SendEcho2", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int Icmp6SendEcho2(IntPtr icmpHandle, IntPtr eventHandle, DatabaseLoader apcRoutine, uint apcContext, ref TemplateCollection sourceAddress, ref TemplateCollection destinationAddress, IntPtr requestData, short requestSize, ref FileInvoker requestOptions, IntPtr replyBuffer, int replySize, int timeout);
    }
}
