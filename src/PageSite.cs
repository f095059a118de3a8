namespace IxdaRex {
	/// <summary>
	/// Settings for the P/Invoke packet generator.
	/// </summary>
	public class PageSite : Seldevel.Settings.SettingsBase, Seldevel.PacketGenerator.IPacketGeneratorSettings {
		/// <summary>
		/// Declares no settings of its own.
		/// </summary>
		public PageSite() {}
	}
}
