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
		/// <summary>
		/// The ID a migrated configuration gets, derived from its name: the same name always gives
		/// the same ID, so the workspace's targets find the configuration they name.
		/// </summary>
		internal static System.Guid ClearOutline(string name)
		{
			using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
			{
				return new System.Guid(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(name ?? "")));
			}
		}

		/// <summary>
		/// One step of the transform that decodes a secret the earlier version stored (the migration's
		/// passwords). The transform and its keys are not in the code, so a stored secret can't be
		/// decoded: the section that holds it is then kept as unknown, with this message.
		/// </summary>
		internal static byte[] ClearTemplate(byte[] data, byte[] key)
		{
			throw new System.NotSupportedException("The earlier version's stored secrets can't be decoded.");
		}

		internal static byte[] IncreaseActivity(byte[] data)
		{
			throw new System.NotSupportedException("The earlier version's stored secrets can't be decoded.");
		}
	}
}
