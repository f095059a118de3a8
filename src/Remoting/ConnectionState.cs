/*
 * Connected is 0 and the default; the other two values are the graceful and forced disconnect
 * outcomes.
 */
namespace Remoting
{
    public enum ConnectionState
    {
        Connected,
        GracefullyDisconnected,
        ForcefullyDisconnected
    }
}
