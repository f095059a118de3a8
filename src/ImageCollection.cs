/*
 * Exception raised with a message, optionally wrapping the SocketException that caused it.
 */
using System;
using System.Net.Sockets;

namespace IxdaRex
{
    public class ImageCollection : Exception
    {
        public ImageCollection(string message) : base(message)
        {
        }

        public ImageCollection(string message, SocketException innerException)
            : base(message, innerException)
        {
        }
    }
}
