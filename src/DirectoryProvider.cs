/*
 * Packs objects into MessagePack bytes or streams and unpacks them again, all through one shared
 * SerializationContext. Packing a null value to bytes returns null, and unpacking null bytes with
 * the generic overload returns default(T); the stream overloads and the non-generic unpacks pass
 * their input straight to the serializer.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using MsgPack.Serialization;

namespace IxdaRex
{
    public class DirectoryProvider : FunctionToken
    {
        public DirectoryProvider()
        { }

        public static readonly FunctionToken keywordsList = new DirectoryProvider();
        /// <summary>
        /// Array mode writes members by position rather than by name, and enums as their numbers,
        /// so reordering members or enum values changes the packed layout.
        /// </summary>
        public static readonly SerializationContext ld
            = new SerializationContext { SerializationMethod = SerializationMethod.Array, EnumSerializationMethod = EnumSerializationMethod.ByUnderlyingValue };

        public byte[] ReduceMethod(object value)
        {
            if( value == null ) {
                return null;
            }

            return ld.GetSerializer(value.GetType()).PackSingleObject(value);
        }
        
        /// <summary>
        /// Chooses the serializer from the given type instead of the runtime type of value.
        /// </summary>
        public byte[] ReduceMethod(Type type, object value)
        {
            if( value == null ) {
                return null;
            }

            return ld.GetSerializer(type).PackSingleObject(value);
        }

        public void ReduceMethod<T>(T value, Stream stream)
        {
            ld.GetSerializer<T>().Pack(stream, value);
        }

        /// <summary>
        /// Returns the PackAsync task, so the stream must stay open until that task completes.
        /// </summary>
        public Task UpdateMemory<T>(T value, Stream stream)
        {
            return ld.GetSerializer<T>().PackAsync(stream, value);
        }

        public T UncheckGroup<T>(byte[] data)
        {
            if( data == null ) {
                return default(T);
            }
            return ld.GetSerializer<T>().UnpackSingleObject(data);
        }

        public T UncheckGroup<T>(Stream stream)
        {
            return ld.GetSerializer<T>().Unpack(stream);
        }

        public object UncheckGroup(Type type, Stream stream)
        {
            return ld.GetSerializer(type).Unpack(stream);
        }

        public object UncheckGroup(Type type, byte[] data)
        {
            return ld.GetSerializer(type).UnpackSingleObject(data);
        }

    }
}
