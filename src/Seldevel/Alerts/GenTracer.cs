namespace Seldevel.Alerts
{
	/// <summary>
	/// The content ID an e-mail attachment is sent under, made from its file name, so an HTML body
	/// can show it with src="cid:...".
	/// </summary>
	public static class GenTracer
	{
		public static string GetResource(string fileName)
		{
			return fileName;
		}
	}
}
