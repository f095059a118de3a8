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
	}
}
