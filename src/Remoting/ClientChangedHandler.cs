/*
 * Callback for client lifecycle events, receiving the affected client's ClientInfo.
 */
namespace Remoting
{
    public delegate void ClientChangedHandler(ClientInfo client);
}
