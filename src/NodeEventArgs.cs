/*
 * Event arguments that carry a text value and a raw byte payload.
 */
using System;

namespace IxdaRex
{
    public class NodeEventArgs : EventArgs
    {
        public string Data;
        public byte[] Payload;
    }
}
