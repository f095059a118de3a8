using Seldevel.Alerts;

namespace IxdaRex
{
	/// <summary>
	/// The src an HTML e-mail body gives an image sent as an attachment.
	/// </summary>
	internal static class ActivityConverter
	{
		internal static string UpdateMemory(string fileName)
		{
			return "cid:" + GenTracer.GetResource(fileName);
		}

		/// <summary>
		/// Reads a native ANSI string; a negative length reads up to its terminating zero.
		/// </summary>
		internal static string ReduceMethod(System.IntPtr pointer, int length)
		{
			return length < 0 ? System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pointer) : System.Runtime.InteropServices.Marshal.PtrToStringAnsi(pointer, length);
		}
	}
}
