/*
 * Remoting message kinds, valued 0 to 5 in declared order, with InvokeFunction as the default.
 */
namespace Remoting
{
    public enum MessageType
    {
        InvokeFunction,
        EventSubscribe,
        EventUnscubscribe,
        InvokeEvent,
        Response,
        ServerNotification
    }
}
