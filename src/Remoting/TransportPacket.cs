namespace Remoting
{
    /// <summary>
    /// One frame waiting to be written or read: its payload and its directive.
    /// </summary>
    public class TransportPacket
    {
        public TransportPacket()
        {
        }

        public TransportPacket(byte[] bytes, TransportDirective directive)
        {
            Bytes = bytes;
            Directive = directive;
        }

        public byte[] Bytes { get; set; }

        public TransportDirective Directive { get; set; }
    }
}
