using System;
using System.IO;
using System.Linq;
using System.Text;
using IxdaRex;
using Seldevel.Common;
using Seldevel.PacketGenerator;
using Seldevel.Settings;

namespace Seldevel.Controller
{
	/// <summary>
	/// The engine part of a configuration: which packet type probes, how big, how long to wait, and
	/// what the probes carry.
	/// </summary>
	public class CollectorSettings : SettingsBase
	{
		private IPacketGeneratorSettings packetGenSettings;

		public CollectorSettings()
		{
			TraceInterval = TimeSpan.FromSeconds(2.5);
			Timeout = TimeSpan.FromSeconds(5);
			InterHopDelay = TimeSpan.Zero;
		}

		/// <summary>
		/// Time between the starts of two traces.
		/// </summary>
		[Setting]
		public TimeSpan TraceInterval { get; set; }

		[Setting(TemplateService.keywordsList, ProductOS.NotSpecified, true)]
		public string PingTypeID { get; set; }

		[Setting(64, ProductOS.NotSpecified, true)]
		public int PacketSize { get; set; }

		[Setting]
		public TimeSpan Timeout { get; set; }

		/// <summary>
		/// Spacing between the probes of one trace; zero leaves it to the scheduler.
		/// </summary>
		[Setting]
		public TimeSpan InterHopDelay { get; set; }

		[Setting((byte)0, ProductOS.NotSpecified, true)]
		public byte TosDSCPHeaderByte { get; set; }

		[Setting(true, ProductOS.NotSpecified, true)]
		public bool AllowPacketFragmentation { get; set; }

		[Setting(AdvancedCargo.Default, ProductOS.NotSpecified, true)]
		public AdvancedCargo AdvCargo { get; set; }

		[Setting]
		public string AdvCargoValue { get; set; }

		[Setting]
		public string AdvCargoFilePath { get; set; }

		/// <summary>
		/// The settings of the generator PingTypeID names; made by its packet type when not set.
		/// </summary>
		public IPacketGeneratorSettings PacketGenSettings
		{
			get
			{
				if (packetGenSettings == null)
				{
					var info = DiskDictionary.aib.FirstOrDefault(g => g.ID == PingTypeID);
					if (info != null && info.CreateSettings != null)
						packetGenSettings = info.CreateSettings(info);
				}
				return packetGenSettings;
			}
			set { packetGenSettings = value; }
		}

		/// <summary>
		/// The bytes each probe carries: none by default, the text, or the file's content.
		/// </summary>
		public byte[] GetCargoValue()
		{
			switch (AdvCargo)
			{
				case AdvancedCargo.String:
					return Encoding.ASCII.GetBytes(AdvCargoValue ?? string.Empty);
				case AdvancedCargo.File:
					return File.ReadAllBytes(AdvCargoFilePath);
				default:
					return new byte[0];
			}
		}
	}
}
