/*
 * Pluggable deserializer that turns a byte array back into an object of the given Type.
 */
using System;

namespace Remoting
{
    public delegate object DeserializeFunc(Type type, byte[] bytes);
}
