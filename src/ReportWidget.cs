/*
 * Defines IHistoryQuery for reading history by session, hop and time window, and a
 * ContextEventHandler delegate. The rest is static slots for encodings, host arrays, string
 * factories, native handles, a method and a scroll viewer.
 */
namespace IxdaRex
{
	public interface IHistoryQuery
	{
		/// <summary>
		/// The int sessionId and hopIndex pick the series to read, and start and end bound the time
		/// window.
		/// </summary>
		System.Collections.Generic.List<QueueInvoker> Query(int sessionId, int hopIndex, System.DateTime start, System.DateTime end);
	}

	internal sealed class DiskEditorDeviceStream
	{
		internal static System.Text.EncodingInfo[] Value;
	}

	internal sealed class DiskLoader
	{
		internal static XmlFileOptions Value;
	}

	internal sealed class DialogInfo
	{
		internal static PcitureOptions Value;
	}

	internal sealed class MethodList
	{
		internal static PcitureEditor Value;
	}

	internal sealed class MethodInvoker
	{
		internal static System.Windows.Controls.ScrollViewer Value;
	}

	internal sealed class MethodConverterDeviceStream
	{
		internal static AssistantDictionary[] Value;
	}

	internal sealed class Method
	{
		internal static AssistantDictionary Value;
	}

	internal sealed class MethodProviderDeviceStream
	{
		internal static System.Func<string>[] Value;
	}

	/// <summary>
	/// IntPtr values are raw native handles or addresses; the array only stores them and does not
	/// release what they refer to.
	/// </summary>
	internal sealed class MethodTree
	{
		internal static System.IntPtr[] Value;
	}

	internal sealed class MemorySerializer
	{
		internal static System.Reflection.MethodInfo Value;
	}

	internal sealed class MemoryQueueDeviceStream
	{
		/// <summary>
		/// Holds a ContextEventHandler, whose delegate type is declared lower in the file, which C#
		/// allows within a namespace.
		/// </summary>
		internal static ContextEventHandler Value;
	}

	public delegate void ContextEventHandler(ContextEventArgs args);
}
