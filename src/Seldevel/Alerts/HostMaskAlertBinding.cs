using IxdaRex;

namespace Seldevel.Alerts
{
	/// <summary>
	/// Binds an alert to every host, in any session, whose address matches the mask.
	/// </summary>
	public class HostMaskAlertBinding
	{
		public int ID { get; set; }

		public int AlertID { get; set; }

		public FunctionCollection IPMask { get; set; }
	}
}
