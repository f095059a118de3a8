namespace IxdaRex
{
	public partial class AspectFactory
	{
		/// <summary>
		/// True once the database is open: the reads need the connection group.
		/// </summary>
		private bool ExtractAssembly => SettingCoordinator != null;
	}
}
