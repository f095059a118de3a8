/*
 * Socket activity callback with the event kind, message text, byte count and outbox item count.
 */
namespace Remoting
{
    public delegate void SocketEventHandler(SocketEventType type, string eventMessage, int bytes, int outboxItems);
}
