namespace IxdaRex
{
    using System.Net.Sockets;

    public class PartitionSerializer
    {
        /// <summary>Returns the <see cref="StreamHelper"/> for the given address family.</summary>
        public static StreamHelper ClearTextFile(AddressFamily addressFamily)
        {
            // IPv6 and IPv4 each map to their own value; every other family falls through to
            // currentWrapper.
            if (addressFamily == AddressFamily.InterNetworkV6)
            {
                return StreamHelper.userDataInitialized;
            }
            else if (addressFamily == AddressFamily.InterNetwork)
            {
                return StreamHelper.handlerInitialized;
            }

            return StreamHelper.currentWrapper;
        }
    }
}
