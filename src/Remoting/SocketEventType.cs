/*
 * Socket event kinds valued 0 to 3, with Sent as the default.
 */
namespace Remoting
{
    public enum SocketEventType
    {
        Sent,
        Received,
        General,
        SendingMessage
    }
}
