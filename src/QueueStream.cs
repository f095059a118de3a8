using System.Net;

using IxdaRex;

namespace IxdaRex
{
    public class QueueStream
    {
        #region Constructors

        public QueueStream()
        { }

        /// <summary>
        /// ReplyTTL is the TTL carried on the reply from this hop.
        /// </summary>
        public QueueStream(string hostName, IPAddress address, byte replyTTL)
        {
            HostName = hostName;
            Address = address;
            ReplyTTL = replyTTL;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The human readable name or IP address of the hop.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// The IP Address of the hop.
        /// </summary>
        public IPAddress Address { get; set; }

        /// <summary>
        /// The TTL reply time.
        /// </summary>
        public byte ReplyTTL { get; set; }

        #endregion
    }
}
