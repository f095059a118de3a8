using System.IO;
using MagHubShared;
using MessagePack;
using static MessagePack.MessagePackSerializer;

namespace IxdaRex
{
	/// <summary>
	/// Serializer interface based off of MessagePack
	/// </summary>
	public class DiskManager : DockingPaneStream
	{
		/// <summary>
		/// Singleton instance
		/// </summary>
		public static readonly DockingPaneStream currentWrapper = new DiskManager();
		/// <summary>
		/// Serializes an object of any type as MessagePack. Returns null if obj is null.
		/// </summary>
		/// <param name="obj">Object to serialize</param>
		public byte[] ClearTextFile(object obj)
		{
			if (obj == null) return null;
			// Uses the runtime type, so a derived object is serialized with its own members rather
			// than those of a declared base type.
			return NonGeneric.Serialize(obj.GetType(), obj);
		}
		/// <summary>
		/// Serializes an object of the given type as MessagePack. Returns null if obj is null.
		/// </summary>
		/// <param name="type">Type of the object to serialize</param>
		/// <param name="obj">Object to serialize</param>
		public byte[] ClearTextFile(System.Type type, object obj)
		{
			if (obj == null) return null;
			// The given type decides the layout, which lets a caller serialize as a base or
			// interface type.
			return NonGeneric.Serialize(type, obj);
		}

		/// <summary>
		/// Deserializes a MessagePack encoded data. Returns null if byte array is null
		/// </summary>
		/// <typeparam name="T">Target type</typeparam>
		/// <param name="data">byte array to deserialize</param>
		public T CopyPciture<T>(byte[] data)
		{
			// A null payload yields default(T): null for reference types, zero values for structs.
			if (data == null) return default(T);
			return Deserialize<T>(data);
		}

		public object CopyPciture ( System.Type type, byte[] data)
		{
			// Unlike the generic overload, a null array is passed straight to MessagePack rather
			// than mapped to null.
			return NonGeneric.Deserialize(type, data);
		}

		public T CopyPciture<T>(System.IO.Stream stream)
		{
			// Reads from the stream's current position; the caller keeps ownership of the stream.
			return Deserialize<T>(stream);
		}
		
	}
}
