/*
 * Read-only contract that ties a process to a host, an IP address and a socket protocol, with a
 * last-use time and a tag.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace IxdaRex
{
    public interface ProjectType
    {
        int ProcessID { get; }

        string ProcessName { get; }

        string Host { get; }

        IPAddress IP { get; }

        DateTime LastUse { get; }

        ProtocolType Protocol { get; }

        ImageScope Tag { get; }
    }
}
