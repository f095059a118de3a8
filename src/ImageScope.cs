using System;
using System.Net;

namespace IxdaRex
{
    /// <summary>
    /// Represents a valid combination of ip address and process id.
    /// </summary>
    public class ImageScope : IEquatable<ImageScope>
    {
        private readonly int processId;
        private readonly int hashCode;
        private readonly IPAddress ip;

        public ImageScope(int processId, IPAddress ip)
        {
            this.processId = processId;
            this.ip = ip;
            hashCode = Tuple.Create(processId, ip).GetHashCode();
        }

        public ImageScope(ProjectType connection) : this(connection.ProcessID, connection.IP)
        {
        }

        public int ProcessID
        {
            get { return processId; }
        }

        public IPAddress IP
        {
            get { return ip; }
        }

        public override int GetHashCode()
        {
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ImageScope);
        }

        public bool Equals(ImageScope other)
        {
            if(other != null)
            {
                if(other.ProcessID == ProcessID)
                {
                    return other.IP.Equals(IP);
                }
            }

            return false;
        }
    }
}
