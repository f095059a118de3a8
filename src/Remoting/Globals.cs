/*
 * Holds the fixed remoting protocol version and a shared ten-second timeout.
 */
namespace Remoting
{
    using System;

    public static class Globals
    {
        public const int RemotingVersion = 1; // DO NOT CHANGE!!!
        public static TimeSpan Timeout = TimeSpan.FromSeconds(10);
    }
}
