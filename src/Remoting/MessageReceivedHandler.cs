/*
 * Client-side receive callback that carries only the incoming Message.
 */
namespace Remoting
{
    public delegate void MessageReceivedHandler(Message message);
}
