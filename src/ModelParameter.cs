/*
 * Declares async contracts for uploading a stream and for running scripts, two three-valued enums,
 * and a message delegate. The rest is static slots for a lexical scope, an SSDP device buffer, an
 * action, a dispatcher frame and a trace window.
 */
namespace IxdaRex
{
	public interface IStreamUploader
	{
		System.Threading.Tasks.Task<string> UploadAsync(System.IO.Stream fileStream, MenuItemToken token);
	}

	internal sealed class FormServiceDeviceStream
	{
		internal static ActiproSoftware.Text.Lexing.Implementation.LexicalScopeBase Value;
	}

	internal sealed class ImageStackDeviceStream
	{
		/// <summary>
		/// A BufferBlock is a TPL Dataflow queue: posted items wait until they are received, and
		/// Complete stops new posts from being accepted.
		/// </summary>
		internal static System.Threading.Tasks.Dataflow.BufferBlock<SsdpRadar.SsdpDevice> Value;
	}

	internal sealed class AssistantOptions
	{
		internal static System.Action Value;
	}

	internal sealed class MenuInfo
	{
		/// <summary>
		/// When passed to Dispatcher.PushFrame, a DispatcherFrame runs a nested message loop until
		/// its Continue property is set to false.
		/// </summary>
		internal static System.Windows.Threading.DispatcherFrame Value;
	}

	internal sealed class BitmapToken
	{
		internal static IxdaRex.WPF.TraceWindow Value;
	}

	/// <summary>
	/// The underlying type is int, so the default value of this enum is First (0).
	/// </summary>
	public enum AssistantLoader
	{
		First = 0,
		Second = 1,
		Third = 2,
	}

	public interface IScriptRunner
	{
		System.Threading.Tasks.Task<string> ExecuteAsync(System.Collections.Generic.Dictionary<string, string> inputs);
		/// <summary>
		/// This overload takes the script as a string, plus a flag saying whether that string names
		/// a file.
		/// </summary>
		System.Threading.Tasks.Task<string> ExecuteAsync(string script, bool isFile);
		void Log(string message);
	}

	public enum BuilderContext
	{
		First = 0,
		Second = 1,
		Third = 2,
	}

	public delegate void MessageHandler(string message);
}
