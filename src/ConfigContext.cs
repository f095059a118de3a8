/*
 * Declares the native Windows entry points for asynchronous ICMP echo over IPv4 and IPv6, bound
 * under local names, along with the size values used for reply buffers. FormScope calls them in
 * this order: it opens handles with CopyPciture and PrintBitmap, and sends through ClearBookmark
 * or BatchBuildPage. It then waits in ClearTextFile so that reply callbacks can run, and closes
 * the handles with IncreaseTextFile.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using static IxdaRex.DirectoryLoader;

namespace IxdaRex
{
    static class ConfigContext
    {

        /// <summary>
        /// The wait is alertable, so queued asynchronous procedure calls such as ICMP reply
        /// callbacks run on the waiting thread. The return value is read as a DiskLayout value.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "WaitForSingleObjectEx")]
        public static extern DiskLayout ClearTextFile(SafeWaitHandle handle, uint milliseconds, bool alertable);
        
        /// <summary>
        /// Opens the IPv4 ICMP handle that every ClearBookmark overload takes as its first
        /// argument.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpCreateFile", SetLastError = true)]
        public static extern IntPtr CopyPciture();


        /// <summary>
        /// Opens the separate IPv6 handle that BatchBuildPage needs.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "Icmp6CreateFile", SetLastError = true)]
        public static extern IntPtr PrintBitmap();
        

        /// <summary>
        /// Closes a handle from either CopyPciture or PrintBitmap.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpCloseHandle", SetLastError = true)]
        public static extern bool IncreaseTextFile(IntPtr handle);
        
        //Reply buffer will have an ICMP_ECHO_REPLY structure, followed by options data, then the data we sent at the end
        //ICMP_ECHO_REPLY structure followed by options followed by reply data
        //reply data is typically the request data echoed back, but other
        //status codes can overwrite it.
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ClearBookmark(IntPtr icmpHandle, IntPtr Event,
                                                    StubHelper apcRoutine, uint apcContext,
                                                    RegistryInfo SourceAddress, RegistryInfo DestinationAddress,
                                                    IntPtr RequestData, short RequestSize,
                                                    ref BookmarkTree RequestOptions, IntPtr ReplyBuffer, int ReplySize, int Timeout);

        /// <summary>
        /// This overload takes the options as a raw pointer, so a caller can pass the address of a
        /// pinned options object; the IPv4 send uses it.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ClearBookmark(IntPtr icmpHandle, IntPtr Event,
                                                    StubHelper apcRoutine, uint apcContext,
                                                    RegistryInfo SourceAddress, RegistryInfo DestinationAddress,
                                                    IntPtr RequestData, short RequestSize,
                                                    IntPtr RequestOptions, IntPtr ReplyBuffer, int ReplySize, int Timeout);

        /// <summary>
        /// Takes the callback as a raw pointer instead of a delegate.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "IcmpSendEcho2Ex", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int ClearBookmark(IntPtr icmpHandle, IntPtr Event,
                                                    IntPtr apcRoutine, uint apcContext,
                                                    RegistryInfo SourceAddress, RegistryInfo DestinationAddress,
                                                    IntPtr RequestData, short RequestSize,
                                                    ref BookmarkTree RequestOptions, IntPtr ReplyBuffer, int ReplySize, int Timeout);

        /// <summary>
        /// The IPv6 send passes its addresses by reference as DeviceFactory values.
        /// </summary>
        [DllImport("iphlpapi", EntryPoint = "Icmp6SendEcho2", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int BatchBuildPage(IntPtr icmp6Handle, IntPtr Event,
                                                StubHelper apcRoutine, uint apcContext,
                                                ref DeviceFactory SourceAddress, ref DeviceFactory DestinationAddress,
                                                IntPtr RequestData, short RequestSize,
                                                ref BookmarkTree RequestOptions, IntPtr ReplyBuffer, int ReplySize, int Timeout);


        /// <summary>
        /// Fixed byte counts that FormScope adds to every reply buffer size, on top of the header
        /// and the request data.
        /// </summary>
        public const int currentWrapper = 8, handlerInitialized = 12;
        /// <summary>
        /// The IPv6 reply header size, taken from the marshalled layout of AssistantEditor.
        /// </summary>
        public static readonly int userDataInitialized = Marshal.SizeOf<AssistantEditor>();
        /// <summary>
        /// The IPv4 reply header size, taken from the marshalled layout of SolutionOptions.
        /// </summary>
        public static readonly int node = Marshal.SizeOf<SolutionOptions>();
    }
}
