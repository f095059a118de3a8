using System;
using Seldevel.Settings;

namespace Seldevel.PacketGenerator
{
	/// <summary>
	/// A registered packet type: its ID, name and the factories of its generator and settings.
	/// </summary>
	public class PacketGenInfo
	{
		public string ID { get; set; }

		public string Name { get; set; }

		public GenericPacketType GenericPacketType { get; set; }

		public Func<PacketGenInfo, IPacketGenerator> CreateGenerator { get; set; }

		public Func<PacketGenInfo, IPacketGeneratorSettings> CreateSettings { get; set; }

		/// <summary>
		/// Describes the packet type's settings for the settings screens.
		/// </summary>
		public IxdaRex.PacketGeneratorMetaFactory CreateSettingMeta { get; set; }

		public IMetaStuff GetSettingMeta()
		{
			return CreateSettingMeta?.Invoke(this, CreateSettings?.Invoke(this));
		}
	}
}
