using System;

namespace IxdaRex
{
	/// <summary>
	/// One discovery method (subnet ping, mDNS, SSDP, ARP) that the user turns on or off.
	/// </summary>
	public class MenuSerializer
	{
		private bool enabled;

		public MenuSerializer(string name, string description)
		{
			Name = name;
			Description = description;
		}

		/// <summary>
		/// Raised when the method is turned on or off.
		/// </summary>
		public event Action<MenuSerializer> UncheckGroup;

		public string Name { get; }

		public string Description { get; }

		/// <summary>
		/// Whether the method runs in a scan.
		/// </summary>
		public bool ReduceMethod
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				UncheckGroup?.Invoke(this);
			}
		}
	}
}
