using System.Net;
using System.Threading;

namespace Remoting
{
    /// <summary>
    /// A client connection as the server sees it. Each instance takes the next ID, so IDs are unique
    /// within the process.
    /// </summary>
    public class ClientInfo
    {
        static int lastID;

        public ClientInfo()
        {
            ID = Interlocked.Increment(ref lastID);
        }

        public int ID { get; private set; }

        public EndPoint EndPoint { get; set; }

        public int NegotiatedAPI { get; set; }
    }
}
