/*
 * Connection-change callback naming the client transport and its new ConnectionState.
 */
namespace Remoting
{
    public delegate void ConnectionChangedHandler(IClientTransport transport, ConnectionState state);
}
