namespace Seldevel.Settings
{
	/// <summary>
	/// A named configuration, as the server lists it to its clients.
	/// </summary>
	public interface IBaseConfiguration
	{
		string Name { get; set; }

		string ID { get; set; }

		ISharedSettings Shared { get; set; }
	}
}
