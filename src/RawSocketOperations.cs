using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace IxdaRex
{
    public static class RawSocketOperations
    {
        private const string WinSockLibrary = "ws2_32";
        private const string CloseSocketEntryPoint = "closesocket";
        private const AddressFamily IPv6AddressFamily = AddressFamily.InterNetworkV6;
        private const SocketType DefaultSocketType = SocketType.Raw;

        #region Implementation

        [DllImport("libc", EntryPoint = "strerror", SetLastError = true)]
        public static extern IntPtr strerror(int errorcode);

        /// <summary>
        /// Native calls here return a negative value on failure. Only then is the last error read;
        /// SetLastError on the imports keeps it available. When strerror yields no text, a fixed
        /// message is used instead.
        /// </summary>
        private static void ThrowWithError(int i, [System.Runtime.CompilerServices.CallerMemberName]string callerMethodName = "")
        {
            if (i < 0)
            {
                var errorcode = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                var err = strerror(errorcode);
                string errorMsg = err == IntPtr.Zero ? ImageStream.ReduceMethod(45432) : System.Runtime.InteropServices.Marshal.PtrToStringAuto(err);
                throw new Exception(string.Format(ImageStream.ReduceMethod(45465), callerMethodName, errorcode, errorMsg));
            }
        }

        #region Socket

        /// <summary>
        /// An InterNetwork family fills a sockaddr_in; any other family is read as sockaddr_in6.
        /// The return value is recvfrom's: a byte count, or negative on failure. ip and port are
        /// always assigned from the address structure, whatever the result.
        /// </summary>
        public static int ReceiveFrom(IntPtr sock, AddressFamily addressFamily, byte[] buffer, out IPAddress ip, out ushort port)
        {
            int ret;

            if (addressFamily == AddressFamily.InterNetwork)
            {
                var addr = new SockAddrIn();
                // The address length is passed by reference, so the native call can write the
                // actual sender address size back.
                ret = recvfrom(sock, buffer, buffer.Length, 0, ref addr, ref SockAddrIn.Size);
                port = addr.GetPort();
                ip = new System.Net.IPAddress(addr.sin_addr);
            }
            else
            {
                var addr6 = new SockAddrIn6();
                ret = recvfrom(sock, buffer, buffer.Length, 0, ref addr6, ref SockAddrIn6.Size);
                port = addr6.GetPort();
                ip = new System.Net.IPAddress(addr6.sin6_addr);
            }

            return ret;
        }

        /// <summary>
        /// A raw ICMP socket is tried first. If it cannot be opened (handle -1), the call is
        /// retried once as a datagram socket. The Dgram call never recurses again, so there is no
        /// loop. The caller must still check the returned handle for -1.
        /// </summary>
        public static IntPtr CreateSocket(SocketType type = SocketType.Raw)
        {
            IntPtr sock = socket(AddressFamily.InterNetwork, type, ProtocolType.Icmp);

            if (type == SocketType.Raw)
            {
                if (sock.ToInt64() == -1L)
                {
                    return CreateSocket(SocketType.Dgram);
                }
            }

            return sock;
        }

        /// <summary>
        /// Same fallback as CreateSocket, for ICMPv6 over IPv6.
        /// </summary>
        public static IntPtr CreateSocketv6(SocketType type = DefaultSocketType)
        {
            IntPtr sock = socket(IPv6AddressFamily, type, ProtocolType.IcmpV6);

            if (type == SocketType.Raw)
            {
                if (sock.ToInt64() == -1L)
                {
                    return CreateSocketv6(SocketType.Dgram);
                }
            }

            return sock;
        }

        /// <summary>
        /// Header size lookup. The first group of layouts gives 20, and every other value,
        /// including unlisted ones, gives 48.
        /// </summary>
        public static short GetSockOption(ConditionEditor.StreamLayout socketType)
        {
            switch (socketType)

            {
                case ConditionEditor.StreamLayout.ip_header_label:
                case ConditionEditor.StreamLayout.ip_header_destination:
                case ConditionEditor.StreamLayout.ip_header_counter:
                case ConditionEditor.StreamLayout.ip_header_options:
                case ConditionEditor.StreamLayout.message:
                case ConditionEditor.StreamLayout.ip_header_lable:
                    return 20;
                case ConditionEditor.StreamLayout.ip_header_id:
                case ConditionEditor.StreamLayout.AddressForceEncoding:
                case ConditionEditor.StreamLayout.header_ip_destination:
                case ConditionEditor.StreamLayout.HomeDescription:
                case ConditionEditor.StreamLayout.CreatedDateTime:
                case ConditionEditor.StreamLayout.TargetSize:
                    return 48;
                default:
                    return 48;
            }
        }

        /// <summary>
        /// LINGER and DONTLINGER map to level 0. Every other request maps to 48.
        /// </summary>
        public static short GetSockOptionLevel(ConditionEditor.BitmapDesigner socketRequestData)
        {
            switch (socketRequestData)
            {
                case ConditionEditor.BitmapDesigner.LINGER:
                case ConditionEditor.BitmapDesigner.DONTLINGER:
                    return 0;
                default:
                    return 48;
            }
        }
        #endregion

        /// <summary>
        /// HostToNetworkOrder reverses the bytes on a little-endian host. For example, 1 becomes
        /// 0x01000000.
        /// </summary>
        public static uint convert(uint n)
        {
            return (uint)IPAddress.HostToNetworkOrder((int)n);
        }

        /// <summary>
        /// The value is truncated to 16 bits before conversion. BitConverter gives host order, and
        /// the swap yields network order on a little-endian host. For example, 80 gives {0x00,
        /// 0x50}, and 65616 also gives {0x00, 0x50}.
        /// </summary>
        public static byte[] htons(int x)
        {
            byte[] bytes = BitConverter.GetBytes((ushort)x);
            byte[] shortBytes = new byte[2];
            shortBytes[0] = bytes[1];
            shortBytes[1] = bytes[0];
            return shortBytes;
        }

        #region Rip\p-invokes to Ws2_32.dll

        /// <summary>
        /// Several overloads share one native entry point. The int-typed forms allow values that
        /// the .NET enums do not define.
        /// </summary>
        [DllImport(WinSockLibrary, EntryPoint = "socket", SetLastError = true)]
        public static extern IntPtr socket(AddressFamily addressFamily, SocketType type, ProtocolType protocol);
        [DllImport(WinSockLibrary, EntryPoint = "socket", SetLastError = true)]
        public static extern IntPtr socket(int addressFamily, int type, int protocol);
        [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int setsockopt(IntPtr sock, SocketOptionLevel level, SocketOptionName optionName, ref int optval, int optlen);
        [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int setsockopt(IntPtr sock, SocketOptionLevel level, int optionName, ref int optval, int optlen);
        [DllImport(WinSockLibrary, EntryPoint = "setsockopt", SetLastError = true)]
        public static extern int setsockopt(IntPtr sock, int level, int optionName, ref int optval, int optlen);
        [DllImport(WinSockLibrary, EntryPoint = CloseSocketEntryPoint, SetLastError = true)]
        public static extern int closesocket(IntPtr sock);
        [DllImport(WinSockLibrary, EntryPoint = "send", SetLastError = true)]
        public static extern int send(IntPtr sock, byte[] buf, int len, int flags);
        [DllImport(WinSockLibrary, EntryPoint = "sendto", SetLastError = true)]
        public static extern int sendto(IntPtr sock, byte[] buf, int len, int flags, ref SockAddrIn to, int tolen);
        [DllImport(WinSockLibrary, EntryPoint = "sendto", SetLastError = true)]
        public static extern int sendto(IntPtr sock, byte[] buf, int len, int flags, ref SockAddrIn6 to, int tolen);
        [DllImport(WinSockLibrary, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int recvfrom(IntPtr sock, byte[] buf, int len, int flags, ref SockAddrIn6 from, ref int fromlen);
        [DllImport(WinSockLibrary, EntryPoint = "recvfrom", SetLastError = true)]
        public static extern int recvfrom(IntPtr sock, byte[] buf, int len, int flags, ref SockAddrIn from, ref int fromlen);
        [DllImport(WinSockLibrary, EntryPoint = "recvmsg", SetLastError = true)]
        public static extern int recvmsg(IntPtr sock, ref SelectionService message, int flags);

        /// <summary>
        /// The by-value and by-ref length forms both bind. The length must match the structure
        /// passed, SockAddrIn.Size or SockAddrIn6.Size.
        /// </summary>
        [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
        public static extern int bind(IntPtr sock, ref SockAddrIn addr, int namelen);
        [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
        public static extern int bind(IntPtr sock, ref SockAddrIn addr, ref int namelen);
        [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
        public static extern int bind(IntPtr sock, ref SockAddrIn6 addr, ref int namelen);
        [DllImport(WinSockLibrary, EntryPoint = "bind", SetLastError = true)]
        public static extern int bind(IntPtr sock, ref SockAddrIn6 addr, int namelen);
        [DllImport(WinSockLibrary, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int getsockname(IntPtr sock, ref SockAddrIn addr, ref int addrlen);
        [DllImport(WinSockLibrary, EntryPoint = "getsockname", SetLastError = true)]
        public static extern int getsockname(IntPtr sock, ref SockAddrIn6 addr, ref int addrlen);
        [DllImport(WinSockLibrary, EntryPoint = "connect", SetLastError = true)]
        public static extern int connect(IntPtr sock, ref SockAddrIn addr, int addrlen);
        [DllImport(WinSockLibrary, EntryPoint = "connect", SetLastError = true)]
        public static extern int connect(IntPtr sock, ref SockAddrIn6 addr, int addrlen);

        #endregion

        #endregion
    }
}
