/*
 * Byte-backed enum, so each value fits in one byte: Unknown 0, Handshake 1, Message 2.
 */
namespace Remoting
{
    public enum TransportDirective : byte
    {
        Unknown,
        Handshake,
        Message
    }
}
