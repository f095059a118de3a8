using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace IxdaRex
{
    public static class ProjectToken
    {
        const string ws2_32 = "ws2_32";
        const string closesocket = "closesocket";

        /// Return Type: HANDLE->UINT_PTR->unsigned int
        ///af: int
        ///type: int
        ///protocol: int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "socket", SetLastError = true)]
        public static extern System.IntPtr ClearTextFile(System.Net.Sockets.AddressFamily addressFamily, System.Net.Sockets.SocketType socketType, System.Net.Sockets.ProtocolType protocolType);


        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "socket", SetLastError = true)]
        public static extern System.IntPtr ClearTextFile(int addressFamily, int socketType, int protocolType);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, System.Net.Sockets.SocketOptionLevel level, System.Net.Sockets.SocketOptionName optionName, ref System.Int32 optionValue, int optionLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, System.Net.Sockets.SocketOptionLevel level, int optionName, ref System.Int32 optionValue, int optionLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int CopyPciture(System.IntPtr socket, int level, int optionName, ref System.Int32 optionValue, int optionLength);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = closesocket, SetLastError = true)]
        public static extern int PrintBitmap(System.IntPtr socket);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        ///buf: char*
        ///len: int
        ///flags: int
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "send", SetLastError = true)]
        public static extern int IncreaseTextFile(System.IntPtr socket, byte[] buffer, int length,
            int flags);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "sendto", SetLastError = true)]
        public static extern int ClearBookmark(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "sendto", SetLastError = true)]
        public static extern int ClearBookmark(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientOptions address, int addressLength);

        /// Return Type: int
        ///s: UINT_PTR->unsigned int
        ///buf: char*
        ///len: int
        ///flags: int
        ///from: sockaddr*
        ///fromlen: int*
        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int BatchBuildPage(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientOptions address,
            ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int BatchBuildPage(System.IntPtr socket, byte[] buffer, int length, int flags,
            ref ClientSet address,
            ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "recvmsg", SetLastError = true)]
        public static extern int OpenSelection(System.IntPtr socket, ref DeviceContext message, int flags);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientSet address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientOptions address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "bind", SetLastError = true)]
        public static extern int SavePlugin(System.IntPtr socket, ref ClientOptions address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int EditReference(System.IntPtr socket, ref ClientSet address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int EditReference(System.IntPtr socket, ref ClientOptions address, ref int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "connect", SetLastError = true)]
        public static extern int ViewResource(System.IntPtr socket, ref ClientSet address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute(ws2_32, EntryPoint = "connect", SetLastError = true)]
        public static extern int ViewResource(System.IntPtr socket, ref ClientOptions address, int addressLength);

        [System.Runtime.InteropServices.DllImportAttribute("libc", EntryPoint = "strerror", SetLastError = true)]
        public static extern System.IntPtr AddNode(int errorNumber);

        /// <summary>
        /// Reverses byte order on little-endian hosts through the int overload, for example
        /// 0x00000001 becomes 0x01000000; the cast keeps every bit of the value.
        /// </summary>
        public static uint CheckTextFile(uint value)
        {
            return (uint)IPAddress.HostToNetworkOrder((int)value);
        }

        /// <summary>
        /// Returns the port big-endian regardless of host order, for example 33434 (0x829A) gives
        /// bytes { 0x82, 0x9A }. Values above 65535 are truncated by the UInt16 cast.
        /// </summary>
        public static byte[] RebuildMenuItem(int port)
        {
            byte[] portBytes = BitConverter.GetBytes((UInt16)port);
            byte[] networkPortBytes = new byte[2];
            networkPortBytes[0] = portBytes[1];
            networkPortBytes[1] = portBytes[0];
            return (networkPortBytes);
        }

        /// <summary>
        /// Turns a negative native result into an exception carrying the last error code, and its
        /// text when strerror returns one; zero and positive results pass through.
        /// </summary>
        private static void AddCondition(int result, [System.Runtime.CompilerServices.CallerMemberName] string caller = "")
        {
            if (result < 0)
            {
                var error = Marshal.GetLastWin32Error();
                var errPtr = AddNode(error);
                var errMsg = errPtr == IntPtr.Zero ? "Unknown" : Marshal.PtrToStringAuto(errPtr);
                throw new Exception($"{caller} failed with code {error}: '{errMsg}'");
            }
        }
        /// <summary>
        /// Chooses the address structure by family: InterNetwork uses ClientSet, and any other
        /// family uses ClientOptions. The length is passed by reference to the shared static size
        /// field, which recvfrom may overwrite.
        /// </summary>
        public static int BuildQueue(IntPtr socket, AddressFamily addressFamily, byte[] buffer, out IPAddress address, out ushort port)
        {
            int result;
            if (addressFamily == AddressFamily.InterNetwork)
            {
                ClientSet ipv4Address = new ClientSet();
                result = BatchBuildPage(socket, buffer, buffer.Length, 0, ref ipv4Address,
                    ref ClientSet.currentWrapper);

                port = ipv4Address.CopyPciture();
                address = new IPAddress(ipv4Address.handlerInitialized);
            }
            else
            {
                ClientOptions ipv6Address = new ClientOptions();
                result = BatchBuildPage(socket, buffer, buffer.Length, 0, ref ipv6Address,
                    ref ClientOptions.currentWrapper);
                port = ipv6Address.CopyPciture();
                address = new IPAddress(ipv6Address.handlerInitialized);
            }

            return result;
        }

        /// <summary>
        /// Tries a raw ICMP socket first and, when that returns -1, retries once with a datagram
        /// socket. The datagram attempt does not retry again, so it can still return -1.
        /// </summary>
        public static IntPtr RemoveDisk(System.Net.Sockets.SocketType socketType = System.Net.Sockets.SocketType.Raw)
        {
            IntPtr retVal = ClearTextFile(AddressFamily.InterNetwork, socketType, System.Net.Sockets.ProtocolType.Icmp);
            if (socketType == System.Net.Sockets.SocketType.Raw)
            {
                if (retVal.ToInt64() == -1)
                {
                    return (RemoveDisk(System.Net.Sockets.SocketType.Dgram));
                }
            }

            return retVal;
        }

        /// <summary>
        /// Same fallback as RemoveDisk, for ICMPv6 over IPv6.
        /// </summary>
        public static IntPtr QuoteBuilder(System.Net.Sockets.SocketType socketType = System.Net.Sockets.SocketType.Raw)
        {
            IntPtr retVal = ClearTextFile(AddressFamily.InterNetworkV6, socketType, System.Net.Sockets.ProtocolType.IcmpV6);
            if (socketType == System.Net.Sockets.SocketType.Raw)
            {
                if (retVal.ToInt64() == -1)
                {
                    return (QuoteBuilder(System.Net.Sockets.SocketType.Dgram));
                }
            }

            return retVal;
        }
        const AddressFamily InterNetworkV6 = System.Net.Sockets.AddressFamily.InterNetworkV6;
        const SocketType Raw = System.Net.Sockets.SocketType.Raw;
        /// <summary>
        /// Groups of enum members map to 20 or 48; every unlisted member also gets 48.
        /// </summary>
        public static short ExitSolution(TemplateTree.DiskStack value)
        {
            switch (value)
            {
                case TemplateTree.DiskStack.currentWrapper:
                case TemplateTree.DiskStack.handlerInitialized:
                case TemplateTree.DiskStack.userDataInitialized:
                case TemplateTree.DiskStack.node:
                case TemplateTree.DiskStack.namesInstance:
                case TemplateTree.DiskStack.activeName:
                    return 20;
                case TemplateTree.DiskStack.outputLength:
                case TemplateTree.DiskStack.managerLength:
                case TemplateTree.DiskStack.childValues:
                case TemplateTree.DiskStack.firstOptions:
                case TemplateTree.DiskStack.filterSet:
                case TemplateTree.DiskStack.sessionCache:
                    return 48;
                default:
                    return 48;
            }
        }

        /// <summary>
        /// namesInstance and activeName map to 0; every other member gives 48.
        /// </summary>
        public static short ShowPane(TemplateTree.IconInvoker value)
        {
            switch (value)
            {
                case TemplateTree.IconInvoker.currentWrapper:
                case TemplateTree.IconInvoker.handlerInitialized:
                case TemplateTree.IconInvoker.userDataInitialized:
                case TemplateTree.IconInvoker.node:
                    return 48;
                case TemplateTree.IconInvoker.namesInstance:
                case TemplateTree.IconInvoker.activeName:
                    return 0;
                default:
                    return 48;
            }
        }
    }
}
