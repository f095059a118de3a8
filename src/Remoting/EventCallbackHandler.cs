/*
 * Event callback receiving the event's name and its arguments as an object array.
 */
namespace Remoting
{
    public delegate void EventCallbackHandler(string eventName, object[] args);
}
