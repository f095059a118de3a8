/*
 * Declares a struct pairing a raw pointer with a length, a stdcall APC callback delegate for
 * native I/O, and an ISerializer contract. The rest is static holders for file info, a file
 * stream, a zip file and other values.
 */
namespace IxdaRex
{
	/// <summary>
	/// The struct neither allocates nor frees memory, copies of it point at the same memory, and
	/// reading Pointer needs an unsafe context.
	/// </summary>
	public struct NativeBuffer
	{
		public unsafe void* Pointer;
		public int Length;
	}

	internal sealed class FileInvokerDeviceStream
	{
		internal static System.IO.FileInfo Value;
	}

	internal sealed class FileCollection
	{
		internal static DeviceAttribute Value;
	}

	public delegate void HostLatencyHandler(AssistantDictionary host, float latency);

	/// <summary>
	/// A delegate passed to native code must stay referenced until the last callback arrives, or
	/// the garbage collector can reclaim it while native code still calls it.
	/// </summary>
	[System.Runtime.InteropServices.UnmanagedFunctionPointer(System.Runtime.InteropServices.CallingConvention.StdCall)]
	internal delegate void IoApcRoutine(uint apcContext, System.IntPtr ioStatusBlock, uint reserved);

	internal sealed class DeviceTypeDeviceStream
	{
		internal static System.IO.FileStream Value;
	}

	internal sealed class FunctionManager
	{
		internal static ICSharpCode.SharpZipLib.Zip.ZipFile Value;
	}

	public interface ISerializer
	{
		byte[] Serialize(object value);
		/// <summary>
		/// The explicit Type lets the caller choose the type to serialize as, instead of the
		/// value's runtime type.
		/// </summary>
		byte[] Serialize(System.Type type, object value);
		object Deserialize(System.Type type, byte[] data);
		T Deserialize<T>(byte[] data);
		T Deserialize<T>(System.IO.Stream stream);
	}

	internal sealed class FunctionEventArgs
	{
		internal static BitmapQueue Value;
	}
}
