/*
 * Server-side receive callback carrying the sending client's ClientInfo and the Message.
 */
namespace Remoting
{
    public delegate void ClientMessageReceivedHandler(ClientInfo info, Message message);
}
