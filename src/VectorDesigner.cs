using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.CSharp.RuntimeBinder;

namespace IxdaRex
{
    /// <summary>
    /// Network interface lookups and native socket functions.
    /// </summary>
    public static class VectorDesigner
    {
        /// <summary>
        /// Maps a destination address to the adapter that reaches it; every read and write happens
        /// under a lock on this dictionary, and it is emptied whenever the machine's addresses
        /// change.
        /// </summary>
        private static Dictionary<IPAddress, NetworkInterface> interfaceCache = new Dictionary<IPAddress, NetworkInterface>();

        /// <summary>
        /// Built once on first use and reused on later calls.
        /// </summary>
        private static CallSite<Func<CallSite, object, object>> indexMemberSite;

        public const int aml = 10035;

        public const int pathHandle = 10054;

        public const int userData = 10052;

        public const int versionLength = 258;

        [DllImport("iphlpapi", EntryPoint = "GetBestInterfaceEx", SetLastError = true)]
        internal static extern int UpdateMemory(byte[] destinationAddress, out int bestInterfaceIndex);

        [DllImport("ws2_32", EntryPoint = "select")]
        public static extern int LoadPackage(int ignored, ref OutlineHelper readSockets, ref OutlineHelper writeSockets, ref OutlineHelper errorSockets, ref DiskStream timeout);

        [DllImport("ws2_32", EntryPoint = "WSAAsyncSelect")]
        public static extern int ClearOutline(IntPtr socket, IntPtr windowHandle, Int32 message, Int32 events);

        [DllImport("ws2_32", EntryPoint = "WSAEventSelect")]
        public static extern SocketError ClearTemplate([In] IntPtr socket, [In] IntPtr eventHandle, [In] ConnectionSite networkEvents);

        [DllImport("ws2_32", EntryPoint = "WSACreateEvent")]
        public static extern IntPtr IncreaseActivity();

        [DllImport("ws2_32", EntryPoint = "WSAWaitForMultipleEvents")]
        public static extern UInt32 UnregisterView(UInt32 eventCount, IntPtr[] eventHandles, Int32 waitAll, UInt32 timeout, Int32 alertable);

        [DllImport("ws2_32", EntryPoint = "WSAGetLastError")]
        public static extern int HidePage();

        [DllImport("ws2_32", EntryPoint = "WSASetEvent")]
        public static extern Boolean TestDirectory(IntPtr eventHandle);

        [DllImport("ws2_32", EntryPoint = "WSAResetEvent")]
        public static extern Boolean LoadBitmap(IntPtr eventHandle);

        [Flags]
        public enum ConnectionSite
        {
            keywordsList = 0,
            pathHandle = 1,
            userData = 2,
            versionLength = 4,
            nodeMap = 8,
            variableList = 16,
            firstCancel = 32,
            managerEnabled = 64,
            nextVariable = 128,
            previousAddress = 256,
            dataID = 512,
            fontList = 1023
        }

        static VectorDesigner()
        {
            // Hooked once per process so that cached adapter answers do not outlive an address
            // change.
            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
        }
        static void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            UncheckGroup();
        }

        /// <summary>
        /// Clears every cached answer, so the next lookup asks the system again.
        /// </summary>
        public static void UncheckGroup()
        {
            // Thread synchronisation
            lock (VectorDesigner.interfaceCache)
                VectorDesigner.interfaceCache.Clear();
        }

        /// <summary>
        /// Gets the <see cref="NetworkInterface" /> for the specified <see cref="System.Net.IPAddress"/>.
        /// </summary>
        /// <param name="address">The <see cref="System.Net.IPAddress"/> this operation is relevant for.</param>
        /// <returns>The <see cref="NetworkInterface" />.</returns>
        public static NetworkInterface SplitClient(IPAddress address)
        {
            // Thread synchronisation
            lock (VectorDesigner.interfaceCache)
            {
                // Holds the index from the native call so the matching predicate can read it.
                var matcher = new InterfaceIndexMatcher();

                //get the result from the local in memory cache if possible
                NetworkInterface result;
                // A cache hit skips both the native call and the enumeration of every adapter.
                if (VectorDesigner.interfaceCache.TryGetValue(address, out result)) return result;

                // The port is set to zero because only the address decides the route; a nonzero
                // return value is a Win32 error code, not a count.
                int ifcount = UpdateMemory(IncreaseAddin(new IPEndPoint(address, 0)), out matcher.index);
                if (ifcount != 0) throw new Win32Exception(ifcount);

                //query all interfaces in this System and return the one which matches our desired results
                result = NetworkInterface
                    .GetAllNetworkInterfaces()
                    .FirstOrDefault(matcher.Matches);
                // The system named an index that no enumerated adapter has, so nothing is cached
                // for this address.
                if (result == null) throw new Exception(ImageStream.ReduceMethod(46071));

                //store the result in the cache for this IP
                VectorDesigner.interfaceCache.Add(address, result);

                // Reached only after a miss, so the add above cannot meet a duplicate key while
                // the lock is held.
                return result;
            }
        }

        /// <summary>
        /// Determines whether the specified interface index belongs to this <see cref="NetworkInterface" />
        /// </summary>
        /// <param name="networkInterface">The <see cref="NetworkInterface" />.</param>
        /// <param name="interfaceIndex">The interface index.</param>
        /// <returns>
        ///   <c>true</c> if the specified index belongs to this <see cref="NetworkInterface" />; otherwise, <c>false</c>.
        /// </returns>
        public static bool ReducePlugin(this NetworkInterface networkInterface, int interfaceIndex)
        {
            try
            {
                // Reads the adapter's non-public index through the exposed wrapper; any failure
                // there drops to the public IPv4 and IPv6 properties below.
                object exposedInterface = ExposedObject.Exposed.From(networkInterface);
                if (indexMemberSite == null)
                {
                    indexMemberSite = CallSite<Func<CallSite, object, object>>.Create(
                        Binder.GetMember(CSharpBinderFlags.None, ImageStream.ReduceMethod(46211), typeof(VectorDesigner),
                            new[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) }));
                }
                dynamic index = indexMemberSite.Target(indexMemberSite, exposedInterface);
                // The comparison is bound at run time, so a member of an unexpected type throws
                // and also ends up in the fallback.
                return index == interfaceIndex;
            }
            catch (Exception)
            {
                // Either family's index matching counts as a match; a family the adapter does not
                // support is never queried.
                return (networkInterface.Supports(NetworkInterfaceComponent.IPv4) && networkInterface.GetIPProperties().GetIPv4Properties().Index == interfaceIndex) || (networkInterface.Supports(NetworkInterfaceComponent.IPv6) && networkInterface.GetIPProperties().GetIPv6Properties().Index == interfaceIndex);
            }
        }


        /// <summary>
        /// Converts an <see cref="System.Net.IPEndPoint" /> to a socket address and returns it as a <see cref="byte" /> array.
        /// </summary>
        /// <param name="endPoint">The <see cref="System.Net.IPEndPoint" />.</param>
        /// <returns>The socket address as a <see cref="byte" /> array</returns>
        public static byte[] IncreaseAddin(this IPEndPoint endPoint)
        {
            var reader = new SocketAddressReader();
            reader.address = endPoint.Serialize();
            // Copies the serialized address byte by byte for the whole reported Size, family field
            // included, which is the form the native lookup expects.
            return Enumerable.Range(0, reader.address.Size).Select(reader.ByteAt).ToArray();
        }

        public static int DisconnectLine(this Socket socket, byte[] buffer, out IPAddress address, out ushort value)
        {
            return ResourceType.DisconnectLine(socket.Handle, socket.AddressFamily, buffer, out address, out value);
        }


        /// <summary>
        /// Carries the index into the predicate passed to FirstOrDefault.
        /// </summary>
        private sealed class InterfaceIndexMatcher
        {
            public int index;

            internal bool Matches(NetworkInterface networkInterface) => VectorDesigner.ReducePlugin(networkInterface, this.index);
        }


        /// <summary>
        /// Carries the serialized address into the per-byte selector.
        /// </summary>
        private sealed class SocketAddressReader
        {
            public SocketAddress address;

            internal byte ByteAt(int position) => this.address[position];
        }
    }
}
