/*
 * Event arguments that carry a single text payload.
 */
using System;

namespace IxdaRex
{
    public class TreeNodeService : EventArgs
    {
        public string Payload;
    }
}
