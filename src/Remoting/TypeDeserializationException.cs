using System;

namespace Remoting
{
    /// <summary>
    /// Thrown when a type name received on the wire maps to no type the serializer knows.
    /// </summary>
    public class TypeDeserializationException : Exception
    {
        public TypeDeserializationException(string typeName) : base(typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; private set; }
    }
}
