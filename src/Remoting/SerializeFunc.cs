/*
 * Pluggable serializer that turns any object into bytes; DeserializeFunc reverses it.
 */
namespace Remoting
{
    public delegate byte[] SerializeFunc(object obj);
}
