/*
 * Defines IImageDownloader for fetching image bytes under a license. The rest is static slots for
 * a remotable, an SMTP client, an HTTP client, attachments, a template enumerator and an
 * attach-token action.
 */
namespace IxdaRex
{
	public interface IImageDownloader
	{
		/// <summary>
		/// Returns the image as a byte array, and the license is passed with each call.
		/// </summary>
		System.Threading.Tasks.Task<byte[]> DownloadAsync(string imageUrl, Seldevel.Licensing.ILicense license, int width = -1);
	}

	internal sealed class AssistantTable
	{
		internal static Remoting.Remotable Value;
	}

	internal sealed class NodeOptionsDeviceStream
	{
		/// <summary>
		/// MailKit's SmtpClient has to connect, and authenticate if the server requires it, before
		/// it can send, and it is IDisposable.
		/// </summary>
		internal static MailKit.Net.Smtp.SmtpClient Value;
	}

	internal sealed class EmulatorStreamDeviceStream
	{
		internal static System.Net.Http.HttpClient Value;
	}

	internal sealed class BuilderStreamDeviceStream
	{
		internal static System.Collections.Generic.IEnumerable<Seldevel.Alerts.SmtpAttachment> Value;
	}

	internal sealed class ConditionManagerDeviceStream
	{
		internal static System.Collections.Generic.IEnumerator<Seldevel.Alerts.Actions.SendEmail.TemplateVariableNode> Value;
	}

	internal sealed class NetworkSettings
	{
		internal static System.Action<Seldevel.Alerts.Actions.AttachToken> Value;
	}
}
