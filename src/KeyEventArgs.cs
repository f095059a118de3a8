/*
 * Declares IControlTableStore for saving, loading and clearing a ControlTable, and the
 * HubSettingKeys string constants. The rest is static slots for a language, a button, formatted
 * text, a named pipe client and other values.
 */
namespace IxdaRex
{
	internal sealed class AddinScope
	{
		internal static System.Windows.Markup.XmlLanguage Value;
	}

	/// <summary>
	/// Load returns a whole ControlTable, while Items exposes ConfigList values as a separate
	/// IEnumerable.
	/// </summary>
	public interface IControlTableStore
	{
		void Save(ControlTable table);
		ControlTable Load();
		void Clear();
		System.Collections.Generic.IEnumerable<ConfigList> Items
		{
			get;
		}
	}

	internal sealed class AssemblyEventArgs
	{
		internal static System.Windows.Controls.Button Value;
	}

	/// <summary>
	/// Public const values are copied into each assembly that reads them when it is built, so
	/// changing one means rebuilding those assemblies; every value here is a lower-case snake_case
	/// key.
	/// </summary>
	public static class HubSettingKeys
	{
		public const string LastClientMessageSent = "last_client_msg_sent";
		public const string LastClientMessageReceived = "last_client_msg_received";
		public const string MagnetoUniqueId = "magneto_unique_id";
		public const string MagnetoKey = "magneto_key";
		public const string SentinelUniqueId = "sentinel_unique_id";
		public const string SentinelKey = "sentinel_key";
		public const string MachineId = "machine_id";
	}

	internal sealed class AssemblySet
	{
		internal static ActivityDictionary Value;
	}

	internal sealed class AssistantEventArgs
	{
		internal static System.Windows.Media.FormattedText Value;
	}

	internal sealed class AssistantHelper
	{
		internal static ProjectContext Value;
	}

	internal sealed class AssistantInvokerDeviceStream
	{
		/// <summary>
		/// A NamedPipeClientStream must be connected before any read or write, and it is
		/// IDisposable.
		/// </summary>
		internal static System.IO.Pipes.NamedPipeClientStream Value;
	}
}
