using System.Collections.Generic;

namespace Seldevel.Alerts.Actions
{
	/// <summary>
	/// An attach tag met while a template rendered: which attachment, with the parameters given
	/// in the tag.
	/// </summary>
	public class AttachToken
	{
		public string Token { get; set; }

		public Dictionary<string, object> Params { get; set; }
	}
}
